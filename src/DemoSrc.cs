/*
 * Plays a timed shutdown of the running game and then shows a paused demo screen with a screenshot
 * browser. Start finds the object named "Game" and runs Execute. Execute hides the game's
 * controls, HUD and menu panels in half-second steps, then freezes time. Slider, Next and Prior
 * share the index sc into the parallel lists names, screens and points. The object's AudioSources
 * are selected by position, [0] to [3], so at least four must be attached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



// Controle da Demo.

public class DemoSrc : MonoBehaviour
{

    public string url;                      // Link da loja na Unity Store.
    public GameObject more;                 // Mais informação da demo.

    public GameObject slider;               // Slider de Informações.
    public GameObject imgbk;                // Imagem de backgroud ao fundo do slider.

    public Text title;                      // Título na Demo.
    public Button screen;                   // Screen shot da demo.

    public List<string> names;              // Título das Screen.
    public List<Sprite> screens;            // Screens da demo.
    public List<Image> points;              // Pontos auxiliares da demo.

    public Image imgstart;                  // Imagem do Menu Start.


    /// <summary>
    /// This is the current slide index, shared by Slider, Next and Prior. It is reset to 0 each
    /// time Slider opens.
    /// </summary>
    private int sc;                         // Controle de Screenshots
    /// <summary>
    /// game stays null when no "Game" object exists. In that case Execute never starts, but the
    /// slider methods do not use game.
    /// </summary>
    private GameSrc game;


    /// <summary>
    /// Start runs once per object, so enabling the demo again reruns OnEnable but not Execute.
    /// </summary>
    private void Start()
    {
        // Busca o Controle no jogo principal.
        if (GameObject.Find("Game"))
        {
            game = GameObject.Find("Game").GetComponent<GameSrc>();

            // Coroutine para inicio de animação da Demo.
            StartCoroutine("Execute");
        }
    }

    private void OnEnable()
    {
        // The int Random.Range excludes its maximum, so this picks an index from 1 to Count-2. The
        // first and last screens are never chosen. With 9 screens the pick is 1 to 7.
        imgstart.sprite = screens[(Random.Range(1, screens.Count - 1))];
    }

    IEnumerator Execute()
    {
        game.Continue();

        game.hud.GetComponent<HudSrc>().btnPause.SetActive(false);
        game.control1.SetActive(false);
        game.control2.SetActive(false);
        game.controlx.SetActive(false);

        if (game.player1 != null)
        {
            PlayerSrc p1 = game.player1.GetComponent<PlayerSrc>();

            // Cancelling the pending PassosOn invoke keeps it from running after PassosOff below.
            p1.CancelInvoke("PassosOn");
            p1.GetComponent<Animator>().SetBool("Forward", false);
            p1.GetComponent<Animator>().SetBool("Run", false);
            p1.GetComponent<Animator>().SetBool("Fire", false);
            p1.PassosOff();
        }

        if (game.player2 != null)
        {
            PlayerSrc p2 = game.player2.GetComponent<PlayerSrc>();

            p2.CancelInvoke("PassosOn");
            p2.GetComponent<Animator>().SetBool("Forward", false);
            p2.GetComponent<Animator>().SetBool("Run", false);
            p2.GetComponent<Animator>().SetBool("Fire", false);
            p2.PassosOff();
        }


        yield return new WaitForSeconds(0.5f);


        // The game music is muted, while this object's own AudioSource plays a cue at each step.
        game.music.GetComponent<AudioSource>().mute = true;
        GetComponent<AudioSource>().Play();

        if (game.player1 != null)
        {
            PlayerSrc p1 = game.player1.GetComponent<PlayerSrc>();
            p1.PassosOff();
        }

        if (game.player2 != null)
        {
            PlayerSrc p2 = game.player2.GetComponent<PlayerSrc>();
            p2.PassosOff();
        }

        yield return new WaitForSeconds(0.5f);


        GetComponent<AudioSource>().Play();

        game.menu.GetComponent<MenuSrc>().hudp1.SetActive(false);
        game.menu.GetComponent<MenuSrc>().hudp2.SetActive(false);
        game.menu.GetComponent<MenuSrc>().contp1.SetActive(false);
        game.menu.GetComponent<MenuSrc>().contp2.SetActive(false);
        game.menu.GetComponent<MenuSrc>().selectp1.SetActive(false);
        game.menu.GetComponent<MenuSrc>().selectp2.SetActive(false);
        game.menu.GetComponent<MenuSrc>().overp1.SetActive(false);
        game.menu.GetComponent<MenuSrc>().overp2.SetActive(false);


        yield return new WaitForSeconds(0.5f);


        GetComponent<AudioSource>().Play();
        game.hud.GetComponent<HudSrc>().barra.SetActive(false);
        game.hud.GetComponent<HudSrc>().clock.SetActive(false);


        yield return new WaitForSeconds(0.5f);


        GetComponent<AudioSource>().Play();
        imgbk.SetActive(true);
        if (game.rain != null) game.rain.SetActive(false);


        yield return new WaitForSeconds(0.5f);


        // Source [1] is the same sound played when the slider opens.
        GetComponents<AudioSource>()[1].Play();
        more.SetActive(true);


        yield return new WaitForSeconds(0.5f);


        // The waits above use scaled time. Freezing time must therefore come last, because a
        // WaitForSeconds placed after this line would never finish. The six half-second waits add
        // up to 3 seconds before the freeze.
        Time.timeScale = 0;
        // PlayerPrefs.GetInt returns 0 for a missing key, so source [2] plays unless either flag
        // has been set to nonzero.
        if (PlayerPrefs.GetInt("OFF_MUSIC") == 0 && PlayerPrefs.GetInt("OFF_ALL") == 0) GetComponents<AudioSource>()[2].Play();
    }

    /// <summary>
    /// The points are reset first, and then only the current point is set to white.
    /// </summary>
    public void Slider()
    {
        NoPoints();
        sc = 0;
        points[sc].color = Color.white;
        screen.image.sprite = screens[sc];
        title.text = names[sc];
        GetComponents<AudioSource>()[1].Play();
        slider.SetActive(true);
    }


    /// <summary>
    /// Every point turns red here, so after the caller whitens one, exactly one is highlighted.
    /// </summary>
    private void NoPoints()
    {
        foreach (Image p in points)
        {
            p.color = Color.red;
        }
    }

    public void Next()
    {
        NoPoints();
        sc++;
        // Indices wrap over 0 to 8, so names, screens and points each need at least 9 items.
        // Example: sc 8 becomes 9 and then resets to 0.
        if (sc > 8) sc = 0;
        points[sc].color = Color.white;
        screen.image.sprite = screens[sc];
        title.text = names[sc];
        SomClick();
    }

    public void Prior()
    {
        NoPoints();
        sc--;
        // Example: sc 0 becomes -1 and then wraps to 8.
        if (sc < 0) sc = 8;
        points[sc].color = Color.white;
        screen.image.sprite = screens[sc];
        title.text = names[sc];
        SomClick();
    }

    public void Store()
    {
        Application.OpenURL(url);
    }

    public void BackSlider()
    {
        // Source [0] is the same cue used during Execute.
        GetComponents<AudioSource>()[0].Play();
        slider.SetActive(false);
    }

    private void SomClick()
    {
        // Source [3] is used only for the Next and Prior clicks.
        GetComponents<AudioSource>()[3].Play();
    }
}
