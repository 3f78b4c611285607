/*
 * Keeps the camera orbiting above a ground-level focus point, lookPos. In Update, keyboard input
 * pans lookPos, and right-mouse drags change the orbit angle x_Rot. In LateUpdate, the scroll
 * wheel changes zoom, and the transform is then placed on the orbit and aimed at lookPos. Panning
 * is limited to GridMap's play area, and each step is checked along its whole path. GameManager
 * uses PlayerHasControl to switch input on and off, and MoveTowards to glide lookPos during the
 * loss sequence.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [Header("Locomotion")]
    public float moveSpeed = 0;
    public float rotationRelativeSens;
    /// <summary>
    /// Scales the horizontal distance between the camera and lookPos against its height (zoom). At
    /// 0 the camera looks straight down; at 1 the horizontal distance equals the height, a 45°
    /// downward view.
    /// </summary>
    [Range(0, 1)] public float yAngle;

    [Header("Flags")]
    public bool invertRotation;
    public bool invertZoom;

    /// <summary>
    /// Orbit angle in radians around lookPos. Rotate accumulates it, and UpdatePosAndOrientation
    /// feeds it to Sin and Cos.
    /// </summary>
    private float x_Rot = 0;
    private bool isRotatingCam = false;
    /// <summary>
    /// Copies only the camera's yaw, so pan input maps to directions on the ground relative to the
    /// view, with no vertical part.
    /// </summary>
    private Transform reference;
    private const float FIXED_LERP_DELTA = 0.43f;

    private Vector2 newMousePos, oldMousePos;
    private Vector3 lookPos;
    private Vector3 thetaOffset;
    private BeautifyEffect.Beautify beautify;
    private GameObject beautifyDoFTarget;
    
    public static CameraController Inst;
    [Header("Zoom")]
    public float maxZoom = 3;
    public float minZoom = 1;
    public float zoomDeltaPower = 1;
    public float zoom { get; private set; }
    public bool PlayerHasControl { get; set; }

    void Awake()
    {
        Inst = this;
        beautify = GetComponent<BeautifyEffect.Beautify>();
    }

    void Start()
    {
        reference = new GameObject("CamREF").transform;
        zoom = Mathf.Lerp(minZoom, maxZoom, 0.5f);

        beautifyDoFTarget = new GameObject("BeautifyDOFTarget");
        beautify.depthOfFieldAutofocus = false;
        beautify.depthOfFieldTargetFocus = beautifyDoFTarget.transform;
    }

    void LateUpdate()
    {
        bool IsMouseOverUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        // Returning here during the post-wave phase skips input and repositioning, so the
        // transform stays where it was.
        if (GameManager.Inst.CurrentWavePhase == WavePhase.POSTWAVE) return;

        if (PlayerHasControl)
        {
            if (Input.GetMouseButtonDown(1) && !IsMouseOverUI) { BeginRotatingCam(); }
            if (Input.GetMouseButtonUp(1)) { EndRotatingCam(); }
            if (!IsMouseOverUI)
            {
                float scrollWheelValue = Input.GetAxis("Mouse ScrollWheel");
                if (scrollWheelValue != 0) { Zoom(scrollWheelValue); }
            }
        }

        UpdatePosAndOrientation();

    }

    void Update()
    {
        // Depends on Start having created reference.
        reference.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
        if (isRotatingCam)
        {
            newMousePos = Input.mousePosition;
            Rotate();
            // Updated after Rotate, so the next frame measures only that frame's mouse movement.
            oldMousePos = Input.mousePosition;
        }

        if (PlayerHasControl)
        {
            float x = Input.GetAxis("Horizontal");
            float z = Input.GetAxis("Vertical");

            if (x != 0 || z != 0) { Move(x, z); }
        }

        beautifyDoFTarget.transform.position = lookPos;
    }

    private void UpdatePosAndOrientation()
    {
        // Example: lookPos at the origin, zoom 2, yAngle 0.5 and x_Rot 0 give a camera position of
        // (0, 2, 1).
        thetaOffset = new Vector3()
        {
            x = lookPos.x + (Mathf.Sin(x_Rot) * zoom) * yAngle,
            y = lookPos.y + zoom,
            z = lookPos.z + (Mathf.Cos(x_Rot) * zoom) * yAngle,
        };

        transform.position = thetaOffset;
        transform.forward = lookPos - transform.position;
    }

    private void Move(float x, float z, bool checkForPlayField = true)
    {
        if (GameUIController.IsWindowOpen)
        {
            GameUIController.Inst.CloseAllWindows();
        }

        // Scales the axis input by speed and frame time, then turns it from reference's local
        // space into world space.
        Vector3 move = reference.TransformDirection(new Vector3(x, 0f, z) * moveSpeed * Time.deltaTime);

        if (checkForPlayField)
        {
            // Samples 351 points along the move, the end point included, and rejects the whole
            // step if any falls outside the play area.
            int checkIterationCount = 350;
            bool inPlay = true;
            for (int i = 0; i <= checkIterationCount; i++)
            {
                Vector3 samplePoint = (lookPos + move * (((float) i) / checkIterationCount));
                if (GridMap.Inst.PlayAreaContains(
                    samplePoint.x,
                    samplePoint.z)
                    == false)
                {
                    inPlay = false;
                }
            }
            if (inPlay == false) return;
        }

        // The whole step is applied only when every sample passed; otherwise lookPos stays put.
        lookPos = lookPos + move;
        // Keeps the focus on the ground plane, which also keeps lookPos.y at 0 for the orbit
        // height.
        lookPos.y = 0;
    }

    private void BeginRotatingCam()
    {
        oldMousePos = Input.mousePosition;
        isRotatingCam = true;
    }

    private void EndRotatingCam()
    {
        isRotatingCam = false;
    }

    private void Rotate()
    {
        float offset = oldMousePos.x - newMousePos.x;
        if (invertRotation) offset = -offset;

        // The horizontal mouse delta in pixels, scaled by sensitivity and frame time, becomes
        // radians of orbit.
        x_Rot += offset * rotationRelativeSens * Time.deltaTime;
    }

    private void Zoom(float delta)
    {
        delta *= zoomDeltaPower;

        if (invertZoom) delta = -delta;

        // Example: zoom 2.9 plus a delta of 0.2 gives 3.1, which is clamped to a maxZoom of 3.
        float newZoom = zoom + delta;

        if (newZoom < minZoom) newZoom = minZoom;
        if (newZoom > maxZoom) newZoom = maxZoom;

        zoom = newZoom;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.DrawLine(transform.position, lookPos);
        Gizmos.DrawWireSphere(lookPos, 0.3f);
    }

    public bool MoveTowards(Vector3 position, float speed) 
    {
        lookPos = Vector3.Lerp(lookPos, position, speed * Time.deltaTime);
        // Lerps by speed × deltaTime each call, so it approaches the target more slowly as it
        // nears it. It reports arrival once within 0.3 units.
        return Vector3.Distance(lookPos, position) < 0.3f;
    }
}
