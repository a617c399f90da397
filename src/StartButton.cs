/*
 * Controls the title screen. Start calls MouseOff so the three title objects begin hidden,
 * MouseOver and MouseOff show and hide them together, and StartGame deactivates the Canvase
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;

public class StartButton : MonoBehaviour
{
    public Animator animator;
    public GameObject Canvase;

    public GameObject Escape;
    public GameObject From;
    public GameObject Blackwell;
    // Start is called before the first frame update
    void Start()
    {
        MouseOff();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MouseOver()
    {
        Escape.SetActive(true);
        From.SetActive(true);
        Blackwell.SetActive(true);
    }
    public void MouseOff()
    {
        Escape.SetActive(false);
        From.SetActive(false);
        Blackwell.SetActive(false);

    }

    public void StartGame()
    {
        Canvase.SetActive(false);
    }

}
