/*
 * Drags a preview object with the pointer: a plain drag slides its parent in local X and Z, and a
 * rotating drag spins the object itself about local Z. Rotation is chosen at drag start by the
 * right mouse button on desktop, or on Android and iPhone by holding a touch past holdTime, in
 * which case Update sets the flag mid-drag. Triggers named Top, Botton, Right and Left each clear
 * the flag that gates one drag direction until they exit. After each rotation step and at drag
 * end, CheckLocalAngle snaps the angle and sets CanAttach, which decides whether the piece checks
 * its pivot spots on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FreeDragOnPreview : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{    
    public Camera PrevieCamera;
    public Transform m_transform;
    public Transform _parentTrans;
    public Vector3 pos;
    public Vector3 rightpos;
    public Vector2 ScreenPosition;
    public Vector2 scrcursor;
    public PieceController _piece;
    public float RotationSpeed = 0.7f;
    public float localAngle;
    [Range(-1, 1)]
    public int Direction = -1;
    public bool rotate = false;
    public float snap = 0;
    public bool CanAttach = false;
    public bool MustBeZero;
    public bool top = true;
    public bool botton = true;
    public bool right = true;
    public bool left = true;

    /// <summary>
    /// Seconds a touch must stay down on mobile before Update switches the drag to rotation.
    /// </summary>
    private float holdTime = 0.6f;
    private float inputTime;
    private bool m_touch = false;
    /// <summary>
    /// Pointer position from the previous rotate step; Vector2.zero means unset, and OnEndDrag
    /// resets it to that.
    /// </summary>
    private Vector2 _pointerPositionPrevious;

    private void Start()
    {
        if (m_transform == null)
        {
            m_transform = GetComponent<Transform>();
        }
        // The parent, not this transform, is what a plain drag and the lift in OnBeginDrag move.
        _parentTrans = m_transform.parent;
        if (PrevieCamera == null)
        {
            GameObject pcamera = GameObject.Find("CameraUI");
            PrevieCamera = pcamera.GetComponent<Camera>();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        scrcursor = eventData.delta;
        
        // Rotation happens only with rotate set and when there is no piece or its
        // CheckStateAttachPieces returns false; otherwise the drag moves the parent.
        if (rotate && (_piece == null || !_piece.CheckStateAttachPieces()))
        {
            // The first step seeds the previous position with the current one, so that step turns
            // by nothing.
            if (_pointerPositionPrevious == Vector2.zero)
            {
                _pointerPositionPrevious = eventData.position;
            }

            Vector2 pointerCenterPositionOnCircle = PrevieCamera.WorldToScreenPoint(m_transform.position);
            // a and b run from the object's screen position to the previous and current pointer,
            // so the angle between them is how far the pointer swept around the object.
            Vector2 a = _pointerPositionPrevious - pointerCenterPositionOnCircle;
            Vector2 b = eventData.position - pointerCenterPositionOnCircle;
            _pointerPositionPrevious = eventData.position;
            float angle = Quadanor.Core.Mathl.GetAngle(b, a) / Mathf.Rad2Deg;
            // Mathf.Sign returns 1 for 0, so Direction 0 turns the same way as 1, and -1 reverses
            // the turn.
            float steer = Mathf.Sign(Direction) * angle;
            float scrot = steer * RotationSpeed;
            m_transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, scrot));

            CheckLocalAngle();
        }
        else
        {
            Quadanor.Riddlord.Inventory.PreviewItemController.Instance.SetDragState(false);
         
            // Screen X moves local X and screen Y moves local Z, scaled by 1/5000: a 50-pixel drag
            // to the right moves the parent 0.01 units.
            ScreenPosition = eventData.delta;
            // right gates negative X deltas and left gates positive ones; each flag is false only
            // while its named trigger is being touched.
            if (right && ScreenPosition.x < 0)
            {
                _parentTrans.localPosition += new Vector3(ScreenPosition.x, 0, 0) / 5000;
            }
            if (left && ScreenPosition.x > 0)
            {
                _parentTrans.localPosition += new Vector3(ScreenPosition.x, 0, 0) / 5000;
            }

            if (top && ScreenPosition.y > 0)
            {
                _parentTrans.localPosition += new Vector3(0, 0, ScreenPosition.y) / 5000;
            }
            if (botton && ScreenPosition.y < 0)
            {
                _parentTrans.localPosition += new Vector3(0, 0, ScreenPosition.y) / 5000;
            }

            if(_piece != null)
            {
                _piece.DragAttachPiece();
            }
        }

    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        m_touch = true;
        if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            // On desktop the button pressed at drag start fixes the mode for the whole drag; on
            // mobile rotate stays as it is until Update sets it.
            rotate = (eventData.button == PointerEventData.InputButton.Right) ? true : false;
        }

        // Lifts the parent 0.01 on local Y for the drag; OnEndDrag lowers it by the same amount,
        // so the two must stay paired.
        _parentTrans.localPosition = new Vector3(_parentTrans.localPosition.x, _parentTrans.localPosition.y + 0.01f, _parentTrans.localPosition.z);

        if (_piece != null)
        {
            _piece.DragAttachPiece();
        }
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        m_touch = false;
        rotate = false;
        _pointerPositionPrevious = Vector2.zero;
        // A final snap decides CanAttach for the pivot check below.
        CheckLocalAngle();

        inputTime = 0;

        _parentTrans.localPosition = new Vector3(_parentTrans.localPosition.x, _parentTrans.localPosition.y - 0.01f, _parentTrans.localPosition.z);

        if (_piece != null)
        {
            if (CanAttach)
            {
                _piece.CheckPivotSpots();
            }
            _piece.DragAttachPiece();
        }
    }

    void OnTriggerEnter(Collider col)
    {        
        // Names are matched exactly and each check is separate, so only the flag for the entered
        // object changes.
        if (col.gameObject.name == "Top")
        {
            top = false;
        }        
        if (col.gameObject.name == "Botton")
        {
            botton = false;
        }
        if (col.gameObject.name == "Right")
        {
            right = false;
        }
        if (col.gameObject.name == "Left")
        {
            left = false;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "Top")
        {
            top = true;
        }
        if (col.gameObject.name == "Botton")
        {
            botton = true;
        }
        if (col.gameObject.name == "Right")
        {
            right = true;
        }
        if (col.gameObject.name == "Left")
        {
            left = true;
        }
    }

    void Update()
    {
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (m_touch)
            {
                inputTime += Time.deltaTime;
                // With holdTime 0.6, a touch held for more than 0.6 s rotates from the next OnDrag
                // on.
                if (inputTime > holdTime)
                {
                    rotate = true;
                }
            }
        }
    }

    private void CheckLocalAngle()
    {
        CanAttach = false;
        // eulerAngles gives Z in degrees, which the loop below compares against multiples of 45.
        localAngle = m_transform.localRotation.eulerAngles.z;
        if (localAngle < 0) localAngle = 360 + localAngle;
        if (localAngle > 360) localAngle = localAngle - 360;

        // Tries 0, 45, up to 360; an angle within 5 degrees of one snaps to it, e.g. 47 becomes 45
        // and 357 becomes 360, while 30 stays put and leaves CanAttach false.
        for (int i = 0; i < 9; i++)
        {
            var a = 45 * i;

            if ((a - 5) <= localAngle && localAngle <= (a + 5))
            {
                localAngle = a;
                m_transform.localRotation = Quaternion.Euler(new Vector3(m_transform.localRotation.eulerAngles.x, m_transform.localRotation.eulerAngles.y, localAngle));

                // With MustBeZero only a snap to 0 or 360 allows attaching; otherwise any snap
                // does.
                if (MustBeZero)
                {
                    if (localAngle == 0f || localAngle == 360f)
                    {
                        CanAttach = true;
                    }
                }
                else
                {
                    CanAttach = true;
                }
            }
        }
    }
}
