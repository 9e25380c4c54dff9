using UnityEngine;

/// <summary>
/// Reads the touch controls every frame and forwards them to the PlayerSrc on player. Held zones
/// send true and releases send false, so player must carry a PlayerSrc component.
/// </summary>
public class ControlSrc : MonoBehaviour
{
    public TouchController ctrl;
    public GameObject player;
    private Animator anim;

    // Constants for controls referenced by Inspector, so that
    // stuff in the Inspector is self-documenting rather than
    // just showing numbers.
    public const int STICK_STKMOVE = 0;

    /// <summary>
    /// These are indices into the TouchController's zone list. They must match the order the zones
    /// are set up in the controller, or each button drives the wrong action.
    /// </summary>
    public const int ZONE_BTNPAUSE = 0;
    public const int ZONE_BTNA = 1;
    public const int ZONE_BTNB = 2;
    public const int ZONE_BTNC = 3;

    // Cached control handles
    public TouchStick stkmoveStick;

    public TouchZone btnpauseZone;
    public TouchZone btnaZone;
    public TouchZone btnbZone;
    public TouchZone btncZone;

    private float dbl_click;
    private bool clq_move;

    /// <summary>
    /// Fetched in Awake so the handles are set before any Update or outside caller reads them.
    /// Update fetches them again each frame.
    /// </summary>
    void Awake()
    {
        // Cache handles to controller components
        stkmoveStick = ctrl.GetStick(STICK_STKMOVE);

        btnpauseZone = ctrl.GetZone(ZONE_BTNPAUSE);
        btnaZone = ctrl.GetZone(ZONE_BTNA);
        btnbZone = ctrl.GetZone(ZONE_BTNB);
        btncZone = ctrl.GetZone(ZONE_BTNC);
    }

    void Start()
    {
        anim = player.GetComponent<Animator>();
    }

    /// <summary>
    /// Only 0 hides the special button. Any other value, negatives included, shows it.
    /// </summary>
    public void Especial(int especs)
    {
        if (especs == 0)
        {
            ctrl.GetZone(ZONE_BTNC)
                .Hide();
        }
        else
        {
            ctrl.GetZone(ZONE_BTNC)
                .Show();
        }
    }

    void Update()
    {
        // When ctrl is null, the frame sends nothing to the player, so the player keeps whatever
        // move, run, jump and special state it was last given.
        if (ctrl != null)
        {
            // Update our cached handle - required for controller sets
            stkmoveStick = ctrl.GetStick(STICK_STKMOVE);

            btnpauseZone = ctrl.GetZone(ZONE_BTNPAUSE);
            btnaZone = ctrl.GetZone(ZONE_BTNA);
            btnbZone = ctrl.GetZone(ZONE_BTNB);
            btncZone = ctrl.GetZone(ZONE_BTNC);

            // Do stuff if our movement joystick is pressed.
            if (stkmoveStick.Pressed())
            {
                // Move the player character based on joystick
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                Vector2 movePosition = stkmoveStick.GetVec();
                float moveTilt = stkmoveStick.GetTilt();
                float moveAngle = stkmoveStick.GetAngle();
                TouchStick.StickDir moveDigital = stkmoveStick.GetDigitalDir(true);
                Vector3 moveVector = stkmoveStick.GetVec3d(false);

                // clq_move is true while the stick stays pressed, so the double-push check and the
                // timestamp run once per push, on its first frame, not on every held frame.
                if (clq_move == false)
                {
                    clq_move = true;
                    // Measures from the start of the previous push to the start of this one, not
                    // from the release. A push at 2.0 s and another at 2.3 s gives 0.3, which is
                    // within 0.5, so the player runs. Because dbl_click starts at 0, a first push
                    // within half a second of startup also counts.
                    if (Time.time - dbl_click <= 0.5f)
                    {

                        player.GetComponent<PlayerSrc>().Correr(true);
                    }
                    // Stored on every push, whether or not it triggered a run, so three quick
                    // pushes give two run triggers.
                    dbl_click = Time.time;
                }
                // On the first frame of a push, Correr is sent before Mover, so the run state is
                // already set when that frame's movement is applied.
                player.GetComponent<PlayerSrc>().Mover(moveVector, moveTilt);
            }
            else
            {
                clq_move = false;
                // With the stick released, Mover is sent the player's own position and zero tilt
                // on every frame. Correr(false) is sent as well, so running lasts only until the
                // stick is let go.
                player.GetComponent<PlayerSrc>().Mover(player.transform.position, 0);
                player.GetComponent<PlayerSrc>().Correr(false);
            }

            // Do stuff based on zones that are held
            if (btnpauseZone.MultiPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btnpauseZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btnpauseZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btnpauseZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btnpauseZone.GetMultiDragDelta(true);
            }
            if (btnpauseZone.UniPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btnpauseZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btnpauseZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btnpauseZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btnpauseZone.GetMultiDragDelta(true);
            }

            // Do stuff based on zones that are tapped or dragged for release
            if (btnpauseZone.JustMultiReleased())
            {
                Vector2 startPos = btnpauseZone.GetReleasedMultiStartPos();
                Vector2 endPos = btnpauseZone.GetReleasedMultiEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btnpauseZone.GetReleasedMultiStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btnpauseZone.GetReleasedMultiEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btnpauseZone.GetReleasedMultiDragVel();
                Vector2 dragVec = btnpauseZone.GetReleasedMultiDragVec();
            }
            if (btnpauseZone.JustUniReleased())
            {
                Vector2 startPos = btnpauseZone.GetReleasedUniStartPos();
                Vector2 endPos = btnpauseZone.GetReleasedUniEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btnpauseZone.GetReleasedUniStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btnpauseZone.GetReleasedUniEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btnpauseZone.GetReleasedUniDragVel();
                Vector2 dragVec = btnpauseZone.GetReleasedUniDragVec();
            }

            // Do stuff based on zones that are held
            if (btnaZone.MultiPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btnaZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btnaZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btnaZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btnaZone.GetMultiDragDelta(true);
                // Jump is sent as true on each held frame and as false on release. The release can
                // come through either the multi-touch path or the single-touch path.
                player.GetComponent<PlayerSrc>().Pular(true);
            }
            if (btnaZone.UniPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btnaZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btnaZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btnaZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btnaZone.GetMultiDragDelta(true);
                player.GetComponent<PlayerSrc>().Pular(true);
            }

            // Do stuff based on zones that are tapped or dragged for release
            if (btnaZone.JustMultiReleased())
            {
                Vector2 startPos = btnaZone.GetReleasedMultiStartPos();
                Vector2 endPos = btnaZone.GetReleasedMultiEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btnaZone.GetReleasedMultiStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btnaZone.GetReleasedMultiEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btnaZone.GetReleasedMultiDragVel();
                Vector2 dragVec = btnaZone.GetReleasedMultiDragVec();
                // Whichever release path fires clears the jump, so a button stays set only as long
                // as a touch holds it.
                player.GetComponent<PlayerSrc>().Pular(false);
            }
            if (btnaZone.JustUniReleased())
            {
                Vector2 startPos = btnaZone.GetReleasedUniStartPos();
                Vector2 endPos = btnaZone.GetReleasedUniEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btnaZone.GetReleasedUniStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btnaZone.GetReleasedUniEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btnaZone.GetReleasedUniDragVel();
                Vector2 dragVec = btnaZone.GetReleasedUniDragVec();
                player.GetComponent<PlayerSrc>().Pular(false);
            }

            // Do stuff based on zones that are held
            if (btnbZone.MultiPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btnbZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btnbZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btnbZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btnbZone.GetMultiDragDelta(true);
                // Acao is started as a coroutine owned by the player, so hiding these controls
                // (pause, special, death) does not cut it off with the player still locked. A new
                // coroutine starts on every frame the zone is held.
                player.GetComponent<PlayerSrc>().StartCoroutine(player.GetComponent<PlayerSrc>().Acao(true));
            }
            if (btnbZone.UniPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btnbZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btnbZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btnbZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btnbZone.GetMultiDragDelta(true);
                player.GetComponent<PlayerSrc>().StartCoroutine(player.GetComponent<PlayerSrc>().Acao(true));
            }

            // Do stuff based on zones that are tapped or dragged for release
            if (btnbZone.JustMultiReleased())
            {
                Vector2 startPos = btnbZone.GetReleasedMultiStartPos();
                Vector2 endPos = btnbZone.GetReleasedMultiEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btnbZone.GetReleasedMultiStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btnbZone.GetReleasedMultiEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btnbZone.GetReleasedMultiDragVel();
                Vector2 dragVec = btnbZone.GetReleasedMultiDragVec();
                // The release path starts its own Acao(false) coroutine. It does not stop the ones
                // started while the zone was held.
                StartCoroutine(player.GetComponent<PlayerSrc>().Acao(false));
            }
            if (btnbZone.JustUniReleased())
            {
                Vector2 startPos = btnbZone.GetReleasedUniStartPos();
                Vector2 endPos = btnbZone.GetReleasedUniEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btnbZone.GetReleasedUniStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btnbZone.GetReleasedUniEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btnbZone.GetReleasedUniDragVel();
                Vector2 dragVec = btnbZone.GetReleasedUniDragVec();
                StartCoroutine(player.GetComponent<PlayerSrc>().Acao(false));
            }

            // Do stuff based on zones that are held
            if (btncZone.MultiPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btncZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btncZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btncZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btncZone.GetMultiDragDelta(true);
                // The special move follows the same held/release pattern as jump. It still runs
                // while the button is hidden through Especial(0) only if the controller reports
                // presses on a hidden zone.
                player.GetComponent<PlayerSrc>().Especial(true);
            }
            if (btncZone.UniPressed())
            {
                // These are just examples of different data points from
                // the control, which might have varying suitability for
                // specific purposes.
                float touchDuration = btncZone.GetMultiTouchDuration();
                Vector2 touchLastPos = btncZone.GetMultiPos();
                Vector2 dragDeltaThisFrame = btncZone.GetMultiDragDelta();
                Vector2 dragDeltaSinceTouchStart = btncZone.GetMultiDragDelta(true);
                player.GetComponent<PlayerSrc>().Especial(true);
            }

            // Do stuff based on zones that are tapped or dragged for release
            if (btncZone.JustMultiReleased())
            {
                Vector2 startPos = btncZone.GetReleasedMultiStartPos();
                Vector2 endPos = btncZone.GetReleasedMultiEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btncZone.GetReleasedMultiStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btncZone.GetReleasedMultiEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btncZone.GetReleasedMultiDragVel();
                Vector2 dragVec = btncZone.GetReleasedMultiDragVec();
                player.GetComponent<PlayerSrc>().Especial(false);
            }
            if (btncZone.JustUniReleased())
            {
                Vector2 startPos = btncZone.GetReleasedUniStartPos();
                Vector2 endPos = btncZone.GetReleasedUniEndPos();

                int portionStart = TouchZone.GetBoxPortion(2, 2, btncZone.GetReleasedUniStartPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));
                int portionEnd = TouchZone.GetBoxPortion(2, 2, btncZone.GetReleasedUniEndPos(TouchCoordSys.RELATIVE_TO_ZONE_DECIMAL));

                Vector2 dragVel = btncZone.GetReleasedUniDragVel();
                Vector2 dragVec = btncZone.GetReleasedUniDragVec();
                player.GetComponent<PlayerSrc>().Especial(false);
            }
        }
    }
}
