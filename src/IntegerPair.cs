/// <summary>
/// Mutable pair of ints used as grid coordinates, where first is the column and second is the row.
/// Equals and GetHashCode compare both values, so distinct objects holding equal values match as
/// dictionary keys. For example, the hash for (1,2) is (17*31 + 1)*31 + 2 = 16370.
/// </summary>
public class IntegerPair
{
    
    private int Value1;
    private int Value2;

    public IntegerPair(int value1, int value2)
    {
        Value1 = value1;
        Value2 = value2;
    }

    public int GetFirst()
    {
        return Value1;
    }

    public int GetSecond()
    {
        return Value2;
    }

    public void SetFirst(int value1)
    {
        Value1 = value1;
    }

    public void SetSecond(int value2)
    {
        Value2 = value2;
    }

    // Necessary to use as dictionary keys in floor generation
    public override bool Equals(object obj)
    {
        IntegerPair xy = obj as IntegerPair;
        if (xy == null)
        {
            return false;
        }

        if (xy.GetFirst() == this.GetFirst() && xy.GetSecond() == this.GetSecond())
        {
            return true;
        }

        return false;
    }

    // Necessary to use as dictionary key in generation
    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 31 + Value1.GetHashCode();
        hash = hash * 31 + this.Value2;
        return hash;
    }
}
