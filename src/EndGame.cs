using UnityEngine;

public class EndGame : MonoBehaviour
{
    public GameObject canvas;
    // Start is called before the first frame update
    void Start()
    {
        // The end screen stays hidden until ShowEndScreen is called when the player dies.
        canvas.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowEndScreen()
    {
        canvas.SetActive(true);
    }
}
