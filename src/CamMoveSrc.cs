/*
 * When the object named "CbCam" stays inside this trigger, the camera setup runs once. The
 * camera's FollowTarget takes this trigger's directions and z offset, the far clip plane may
 * change, the HUD's setaGo is turned to match, and each listed entity is woken and activated. A
 * name containing "Mestre" also starts the MestreSrc Introducao coroutine. Start must have found
 * the Game object first, because the trigger reads game.cam, game.hud and game.mestre.
 */
using UnityEngine;
using System.Collections.Generic;

public class CamMoveSrc : MonoBehaviour
{
    public TDirecX direcX;
    public TDirecZ direcZ;
    public float offsetZ = -4;
    /// <summary>
    /// Zero leaves the camera's far clip plane untouched, and any other value is set with one
    /// added, so 50 gives 51.
    /// </summary>
    public float far;

    public List<GameObject> entities;
    GameSrc game;
	
    void Start () 
    {
        game = GameObject.Find("Game").GetComponent<GameSrc>();
    }
	
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.name == "CbCam")
        {
            // A disabled collider gets no more trigger callbacks, so everything below runs only
            // once per trigger object.
            GetComponent<Collider>().enabled = false;
            game.cam.GetComponent<CameraSrc>().HabMoves();

            game.cam.GetComponent<FollowTarget>().direcX = direcX;
            game.cam.GetComponent<FollowTarget>().direcZ = direcZ;
            game.cam.GetComponent<FollowTarget>().offset.z = offsetZ;

            game.cam.GetComponent<FollowTarget>().inset = false;

            if (far != 0)
                game.cam.GetComponent<Camera>().farClipPlane = far + 1;

            GameObject hSeta = game.hud.GetComponent<HudSrc>().setaGo;
            hSeta.transform.rotation = Quaternion.Euler(0, 0, 0);
            // The arrow's z angle is 0 for LEFT alone, 45 for LEFT with UP and -45 for LEFT with
            // DOWN; it is 180 for RIGHT alone, 135 for RIGHT with UP and -135 for RIGHT with DOWN.
            if (direcX == TDirecX.LEFT)
            {
                hSeta.transform.rotation = Quaternion.Euler(0, 0, 0);
                if (direcZ == TDirecZ.UP)
                    hSeta.transform.rotation = Quaternion.Euler(0, 0, 45);
                if (direcZ == TDirecZ.DOWN)
                    hSeta.transform.rotation = Quaternion.Euler(0, 0, -45);
            }
            if (direcX == TDirecX.RIGHT)
            {
                hSeta.transform.rotation = Quaternion.Euler(0, 0, 180);
                if (direcZ == TDirecZ.UP)
                    hSeta.transform.rotation = Quaternion.Euler(0, 0, 135);
                if (direcZ == TDirecZ.DOWN)
                    hSeta.transform.rotation = Quaternion.Euler(0, 0, -135);
            }

            // This applies only when direcX is neither LEFT nor RIGHT: UP gives 90 and DOWN gives
            // -90, and with neither the arrow stays at 0.
            if (direcZ == TDirecZ.UP && direcX != TDirecX.LEFT && direcX != TDirecX.RIGHT)
            {
                hSeta.transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            if (direcZ == TDirecZ.DOWN && direcX != TDirecX.LEFT && direcX != TDirecX.RIGHT)
            {
                hSeta.transform.rotation = Quaternion.Euler(0, 0, -90);
            }
            
            foreach (GameObject go in entities)
            {
                // Woken first, so the animal has taken its agent and animation (Awake) before Activate.
                go.SetActive(true);
                if (go.GetComponent<PorcoSrc>())
                    go.GetComponent<PorcoSrc>().Activate();
                if (go.GetComponent<OvelhaSrc>())
                    go.GetComponent<OvelhaSrc>().Activate();
            }

            if (name.Contains("Mestre"))
                Mestre();
        }
    }

    public void Mestre()
    {
        StartCoroutine(game.mestre.GetComponent<MestreSrc>().Introducao());
    }
}
