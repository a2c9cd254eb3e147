/*
 * Lets the player drag and rotate flat keys in the UI camera's plane and snaps them together when
 * edges line up. Each KeyHouse has a KeyChunk; joined keys share one List, and the Owner flag
 * marks the key being handled, so KeyChunk.Move, Rotate and Collision act on the rest of the group
 * while the owner moves itself. On pointer up, Compare looks for a face of this group lying on a
 * face of another group with an allowed weight sum, then snaps, rewrites face weights and merges
 * the groups. Shuffle must run first, since it fills the key list that comparisons use.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// An edge of a key from StartPoint to EndPoint, both set by CreateFaces; Weight is summed with a
/// touching face's weight and checked against CheckWeights, and a face is set to zero once joined.
/// </summary>
[System.Serializable]
public class FaceKeyHouse
{
    [HideInInspector]
    public Transform StartPoint;
    [HideInInspector]
    public Transform EndPoint;
    public int Weight;
}

/// <summary>
/// Group of joined keys. Each key keeps its own KeyChunk instance, but after a merge every member's
/// List points to the same list object, so all members see one membership.
/// </summary>
[System.Serializable]
public class KeyChunk
{
    public bool Owner = false;
    public List<KeyHouse> List;

    public KeyChunk()
    {
        Owner = false;
        List = new List<KeyHouse>();
    }
    /// <summary>
    /// Marks only the given key's chunk as owner; passing null, as OnTriggerEnter does, clears
    /// Owner on every member so the group calls below reach all of them.
    /// </summary>
    public void SetOwner(KeyHouse key)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i] == key)
            {
                List[i].Chunk.Owner = true;
            }
            else
            {
                List[i].Chunk.Owner = false;
            }
        }
    }
    /// <summary>
    /// Moves every member except the owner; the owner moves itself, as MoveKey and Compare do with
    /// their own Move call just before.
    /// </summary>
    public void Move(Vector3 Path)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (!List[i].Chunk.Owner)
            {
                List[i].Move(Path);
            }
        }
    }
    public void Rotate(Vector3 Point, float Angle)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (!List[i].Chunk.Owner)
            {
                List[i].Rotate(Point, Angle);
            }
        }
    }
    public void SetChunksList(List<KeyHouse> NewList)
    {
        for (int i = 0; i < List.Count; i++)
        {
            List[i].Chunk.List = NewList;
        }
    }
    /// <summary>
    /// Copies the collision state onto non-owner members, so MoveKey and RotateKey on those keys do
    /// nothing while it is true.
    /// </summary>
    public void Collision(bool Value, Vector3 Direction)
    {
        for (int i = 0; i < List.Count; i++)
        {
            if (!List[i].Chunk.Owner)
            {
                List[i].collision = Value;
                List[i].collisionDirection = Direction;
            }
        }
    }
}

public class KeyHouse : MonoBehaviour, IPointerDownHandler,

    IPointerUpHandler,
    IDragHandler
{

    public UnityEvent OnClickPlaySound;
    public KeyRotateMarker Marker;
    public Transform ShufflePoint;
    public KeyHouse BrotherKey;
    /// <summary>
    /// Sums of two touching face weights that allow a join; Compare reads this array from the key
    /// owning the other group's face.
    /// </summary>
    [SerializeField] public int[] CheckWeights;
    [SerializeField] public FaceKeyHouse[] Faces;
    [SerializeField] public Transform[] OverallPoints;
    public KeyChunk Chunk;

    /// <summary>
    /// Every KeyHouse under the KeyHouseController, filled by Shuffle; null before that, so
    /// OnPointerUp makes no comparisons.
    /// </summary>
    private KeyHouse[] keys;
    private Transform thisTransform;
    private Vector3 shufflePosition;
    private Vector3 defaultPosition;
    private Quaternion defaultRotation;
    private Vector3 defaultAngle;
    private Vector3 currMousePosition;
    private Vector3 prevMousePosition;
    private Vector3 position;
    /// <summary>
    /// Seven multiples of 45 degrees without 0, so a shuffled key always ends at a Z angle other
    /// than 0.
    /// </summary>
    private float[] randomAngles = { 45f, 90f, 135f, 180f, 225, 270f, 315f };
    private Camera uiCamera;
    private float currAngle;
    private float prevAngle;
    private const int mouseLeft = 0;
    private const int mouseRight = 1;
    private bool isShuffle;

    /// <summary>
    /// Set by OnTriggerEnter or by the chunk; while true, MoveKey and RotateKey do nothing and the
    /// next pointer up pushes the group back.
    /// </summary>
    public bool collision;
    public Vector3 collisionDirection;

    private void Start()
    {
        uiCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
        thisTransform = GetComponent<Transform>();
        shufflePosition = ShufflePoint.position;
        defaultPosition = transform.position;
        defaultRotation = transform.rotation;
        defaultAngle = defaultRotation.eulerAngles;
        // Faces are wired before the chunk exists; a new key starts as a one-member chunk that
        // owns itself.
        CreateFaces();
        Chunk = new KeyChunk();
        Chunk.List.Add(this);
        Chunk.SetOwner(this);
    }

    private void Update() {}

    //кликнули кнопку мыши
    public void OnPointerDown(PointerEventData eventData)
    {
        // Presses made while more than one touch is active are ignored here and in the other
        // pointer handlers.
        if (VerificationTouch())
            return;

        //нажата лева клавиша
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Chunk.SetOwner(this);
            position = thisTransform.position;
            // The depth passed is the key's distance from the camera along Z, so the world point
            // lies on the key's plane; Z is then forced to the key's Z so drag offsets stay flat.
            prevMousePosition = uiCamera.ScreenToWorldPoint(new Vector3(eventData.position.x,
                                                                        eventData.position.y,
                                                                        position.z - uiCamera.transform.position.z));
            prevMousePosition.z = position.z;
            if (isShuffle)
            {
                Marker.gameObject.SetActive(true);
                Marker.SetOwner(this); //устанавливаем владельца маркера
                Marker.SetPosition(thisTransform.position);
                // The pivot here comes from currMousePosition as left by the last MoveKey or
                // RotateKey, not from this press.
                OnDownRotate(currMousePosition);
            }
        }

        //нажата правая клавиша мыши
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            // The pressed point becomes the reference for the first angle of a right-button
            // rotation.
            OnDownRotate(uiCamera.ScreenToWorldPoint(new Vector3(eventData.position.x,
                                                                 eventData.position.y,
                                                                 thisTransform.position.z - uiCamera.transform.position.z)));
        }
    }

    //отпустили кнопку мыши
    public void OnPointerUp(PointerEventData eventData)
    {
        if (VerificationTouch())
            return;

        // OnTriggerEnter cleared Owner on the group, so Chunk.Move shifts every member, this key
        // included, by a tenth of the collider's Direction, and Chunk.Collision then clears the
        // flag on all of them.
        if (collision == true)
        {
            Chunk.Move(collisionDirection * 0.1f);
            collision = false;
            Chunk.Collision(collision, Vector3.zero);
            return;
        }
        // Tries each other key in turn and stops at the first successful snap; keys in this key's
        // own group return false from Compare at once.
        if (keys != null)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] != this)
                {
                    if (Compare(keys[i]))
                        return;
                }
            }
        }
    }

    //перемещаем ключ
    public void OnDrag(PointerEventData eventData)
    {
        if (VerificationTouch())
            return;

        //нажата лева клавиша
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // A left drag hides the marker shown on press and clears its owner.
            Marker.gameObject.SetActive(false);
            Marker.SetOwner(null);
            MoveKey(new Vector3(eventData.position.x, eventData.position.y, position.z - uiCamera.transform.position.z));
        }

        //нажата правая клавиша мыши
        if (eventData.button == PointerEventData.InputButton.Right)
            RotateKey();

    }

    public void OnDownRotate(Vector3 RotateAxis)
    {
        Chunk.SetOwner(this);
        currAngle = 0f;
        position = thisTransform.position;
        // Angle of the vector from the pivot point to the key's center, in degrees between -180
        // and 180; RotateKey measures later angles the same way, and resetting the currAngle field
        // drops any partial turn.
        Vector3 angleDir = (position - new Vector3(RotateAxis.x, RotateAxis.y, position.z)).normalized;
        prevAngle = Mathf.Atan2(angleDir.y, angleDir.x) * Mathf.Rad2Deg;
    }

    //функция вычисления разницы 
    //между текущей позицией мыши и прошлой для
    //перемещения ключа
    public void MoveKey(Vector3 Value)
    {
        position = thisTransform.position;
        currMousePosition = uiCamera.ScreenToWorldPoint(Value);
        currMousePosition.z = position.z;
        // Path is the world offset since the last applied pointer point; the owner moves itself
        // and Chunk.Move carries the rest of the group by the same offset.
        Vector3 Path = currMousePosition - prevMousePosition;
        if (!collision)
        {
            Move(Path);
            Chunk.Move(Path);
            prevMousePosition = currMousePosition;
        }
    }

    //функция вычисления разницы между текущим углом и прошлым
    //и перемещением в ту или иную сторону для вращения 
    //ключа
    public void RotateKey()
    {
        if (collision)
            return;

        position = thisTransform.position;
        currMousePosition = uiCamera.ScreenToWorldPoint(new Vector3(
            Input.mousePosition.x,
            Input.mousePosition.y,
            position.z - uiCamera.transform.position.z));
        currMousePosition.z = position.z;
        // The pivot is the key's own position; angleDir points from the pointer to the key,
        // matching OnDownRotate.
        Vector3 angleDir = (position - currMousePosition).normalized;
        //вычисляем угол в градусах
        float currAngle = Mathf.Atan2(angleDir.y, angleDir.x) * Mathf.Rad2Deg;
        float delta = Mathf.DeltaAngle(prevAngle, currAngle);
        float clampAngle = 0;
        // Steps of 0.1 degree or less are not accumulated and give no rotation this frame.
        if (Mathf.Abs(delta) > 0.1)
        {
            clampAngle = ClampAngle(delta);
        }

        // Rotation is applied only in whole 45-degree steps from ClampAngle, about the key's
        // center, to the key and then the rest of its group.
        Rotate(thisTransform.position, clampAngle);
        Chunk.Rotate(thisTransform.position, clampAngle);
        prevAngle = currAngle;
    }

    //функция повронота относительно некоторой точки
    public void Rotate(Vector3 Point, float Angle)
    {
        thisTransform.RotateAround(Point, Vector3.forward, Angle);
    }

    //функция перемещения
    public void Move(Vector3 Path)
    {
        thisTransform.position = thisTransform.position + Path;
    }

    //функция перемещения обратно в плашку
    public void Shuffle()
    {
        // Animates the key to the shuffle point at a random angle, enables its mesh collider for
        // trigger contacts and collects all keys for later comparisons; isShuffle also makes left
        // presses show the marker.
        float Angle = RandomAngle();
        StartCoroutine(MoveToStartPosition(shufflePosition, Angle));
        GetComponent<MeshCollider>().enabled = true;
        keys = FindObjectOfType<KeyHouseController>().gameObject.GetComponentsInChildren<KeyHouse>();
        isShuffle = true;
    }

    //корутина перемещения обратно в плашку
    private IEnumerator MoveToStartPosition(Vector3 Position, float Angle)
    {
        bool running = true;
        float time = 0;
        float speed = 3;
        while (running)
        {
            time += Time.deltaTime;
            Vector3 currPosition = new Vector3();
            // t = time * 3 reaches 1 after about a third of a second, and the pose then stays on
            // the target until time passes 1; start values are the pose recorded in Start, and Z
            // is set to the target from the first frame.
            currPosition.x = Mathf.Lerp(defaultPosition.x, Position.x, time * speed);
            currPosition.y = Mathf.Lerp(defaultPosition.y, Position.y, time * speed);
            currPosition.z = Position.z;
            float currAngle = Mathf.LerpAngle(defaultAngle.z, Angle, time * speed);
            thisTransform.rotation = Quaternion.Euler(defaultAngle.x,
                                                      defaultAngle.y,
                                                      currAngle);
            thisTransform.position = currPosition;
            if (time > 1f)
            {
                running = false;
            }
            yield return null;
        }
    }



    /// <summary>
    /// сравнения расположения ключей
    /// </summary>
    /// <param name="key">ключ с которым нужно 
    /// сравнить данный ключ на основе положения сторон и их весов</param>
    public bool Compare(KeyHouse key)
    {
        bool check = false;
        KeyChunk chunk = key.Chunk;
        // Keys in the same group share one List, so reference equality means they are already
        // joined.
        if (key.Chunk.List == this.Chunk.List)
        {
            return false;
        }
        //1-ый ключ
        //отоброжает текущую сторону ключа
        for (var ii = 0; ii < Chunk.List.Count; ii++)
        {
            //отоброжает сторону ключа
            var th1 = Chunk.List[ii].Faces;
            for (int i = 0; i < th1.Length; i++)
            {
                //2-ой ключ
                //отоброжает текущую сторону ключа
                for (var jj = 0; jj < chunk.List.Count; jj++)
                {
                    //отоброжает сторону ключа
                    var th2 = chunk.List[jj].Faces;
                    for (int j = 0; j < th2.Length; j++)
                    {
                        Vector3 End1 = th2[j].EndPoint.position;
                        Vector3 Start1 = th2[j].StartPoint.position;
                        Vector3 Start2 = th1[i].StartPoint.position;
                        Vector3 End2 = th1[i].EndPoint.position;

                        // Faces match when they run in opposite directions along the same edge:
                        // this face's start within 0.05 of the other face's end and its end within
                        // 0.05 of the other face's start.
                        if ((Start2 - End1).magnitude < 0.05f)
                        {
                            if ((End2 - Start1).magnitude < 0.05f)
                            {
                                int SumWeight = th1[i].Weight + th2[j].Weight;
                                if (ClampWeight(SumWeight,
                                                chunk.List[jj].CheckWeights))
                                {
                                    Debug.Log(th1[i].Weight + "+" + th2[j].Weight);
                                    // End1 - Start2 is the remaining gap; moving this key and its
                                    // group by it lands the faces exactly on each other.
                                    Move(End1 - Start2);
                                    Chunk.Move(End1 - Start2);
                                    GetComponentInParent<KeyHouseController>().KeySnap();
                                    // Pivot tracking and weight correction read the matched faces'
                                    // weights before the two faces are zeroed, so this order must
                                    // stay.
                                    TrackPivotPointForAnimObj(th1[i], th2[j], SumWeight);
                                    CorrectWeight(th1, i, SumWeight);
                                    chunk.List[jj].CorrectWeight(th2, j, SumWeight);
                                    Debug.Log(key.name + " ; " + name);
                                    th1[i].Weight = 0;
                                    th2[j].Weight = 0;
                                    // The other group's keys are appended to this group's list,
                                    // then every member of the other group is pointed at that
                                    // list, so both groups now share it.
                                    Chunk.List.AddRange(key.Chunk.List);
                                    key.Chunk.SetChunksList(Chunk.List);
                                    Chunk.SetOwner(this);
                                    OnClickPlaySound.Invoke();
                                    // The puzzle counts as solved once one group holds seven keys.
                                    if (Chunk.List.Count == 7)
                                        GetComponentInParent<KeyHouseController>().SolvedPuzzle();
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    //создание сторон
    private void CreateFaces()
    {
        // Builds a closed outline: face i runs from point i to point i+1, and the face whose next
        // index equals the point count wraps back to point 0; with four points the faces are 0-1,
        // 1-2, 2-3 and 3-0.
        for (int i = 0; i < Faces.Length; i++)
        {
            if (i + 1 == OverallPoints.Length)
            {
                Faces[i].StartPoint = OverallPoints[i];
                Faces[i].EndPoint = OverallPoints[0];
            }
            else
            {
                Faces[i].StartPoint = OverallPoints[i];
                Faces[i].EndPoint = OverallPoints[i + 1];
            }
        }
    }

    //функция псулчения случайного угла
    private float RandomAngle()
    {
        return randomAngles[Random.Range(0, randomAngles.Length)];
    }

    //функция для закрепления угла по 45 градусов
    private float ClampAngle(float Angle)
    {
        // Accumulates deltas in the currAngle field and releases a 45-degree step, with the
        // delta's sign, only once its size passes 45, then starts over; deltas 20, 20 and 10
        // return 0, 0, then 45.
        float clampAngle = 0f;
        float clamp = 3f;
        currAngle += Angle;
        if (Mathf.Abs(currAngle) > 45f)
        {
            if (currAngle > 0f)
                clampAngle = 45f;
            else
                clampAngle = -45f;

            currAngle = 0f;
        }

        return clampAngle;
    }

    private bool VerificationTouch()
    {
        // True when more than one touch is active.
        bool check = false;
        if (Input.touchCount > 1)
            check = true;

        return check;
    }

    //проверка подходит ли вес для слоения
    private bool ClampWeight(int SumWeight, int[] Weights)
    {
        // True only on an exact match with an entry; an empty array never matches.
        bool check = false;
        for (var i = 0; i < Weights.Length; i++)
        {
            if (SumWeight.CompareTo(Weights[i]) == 0)
            {
                check = true;
                break;
            }
        }

        return check;
    }

    private void TrackPivotPointForAnimObj(FaceKeyHouse key,
                                           FaceKeyHouse keyReciver,
                                           int SumWeight)
    {
        Transform point;
        //первый случай стык впадины и выступа(удаление одного из граней)
        if (SumWeight.CompareTo(30) == 0)
        {
            if (key.Weight.CompareTo(10) == 0) point = key.StartPoint;
            else point = keyReciver.StartPoint;
            GetComponentInParent<KeyHouseController>().pivotPoint = point;
        }

        //второй случай стык двух выступов(удалениее перпендикур)
        else if (SumWeight.CompareTo(54) == 0)
        {
            if (key.Weight.CompareTo(10) == 0) point = key.EndPoint;
            else point = keyReciver.EndPoint;
            GetComponentInParent<KeyHouseController>().pivotPoint = point;
        }
    }

    //метод корректировки весов
    //уникальный для каждого ключа
    public void CorrectWeight(FaceKeyHouse[] Faces, int FacesNum, int SumWeight)
    {
        // The checks run in sequence on Faces[currFace], and the 10 and 50 branches move currFace
        // and rewrite weights, so later checks read the changed face.
        int currFace = FacesNum;
        if (Faces[currFace].Weight.CompareTo(10) == 0)
        {
            // For weight 10 the next three faces, wrapping after index 3, get 110, 111 and 112;
            // with FacesNum 1 that is faces 2, 3 and 0, and currFace ends at 0.
            for (var i = 0; i < 3; i++)
            {
                currFace += 1;
                if (currFace >= 4) currFace = 0;
                Faces[currFace].Weight = 110 + i;
            }
        }

        // For weight 50 the next three faces are zeroed the same way, leaving currFace on the face
        // just before the original one.
        if (Faces[currFace].Weight.CompareTo(50) == 0)
        {
            for (var i = 0; i < 3; i++)
            {
                currFace += 1;
                if (currFace >= 4) currFace = 0;
                Faces[currFace].Weight = 0;
            }
        }

        // Fixed indices here and below reach 5, so these branches need keys with at least six
        // faces.
        if (Faces[currFace].Weight.CompareTo(21) == 0)
        {
            Faces[0].Weight = Faces[3].Weight = 221;
            if (currFace == 3) Faces[2].Weight = 0;
            else Faces[5].Weight = 0;
            Faces[currFace].Weight = 0;
        }

        if (Faces[currFace].Weight.CompareTo(22) == 0)
        {
            Faces[currFace + 1].Weight = 0;
            Faces[1].Weight = Faces[4].Weight = 0;
        }

        if (Faces[currFace].Weight.CompareTo(20) == 0)
        {
            if (currFace == 5) Faces[0].Weight = 221;
            else Faces[3].Weight = 221;
            Faces[currFace - 1].Weight = 0;
            Faces[currFace].Weight = 0;
        }

        if (Faces[currFace].Weight.CompareTo(40) == 0)
        {
            // Which face is cleared for weight 40 depends on the sum: 62 clears this key's face 1,
            // and 71 clears BrotherKey's face 1 when one is set.
            if (SumWeight == 62)
            {
                Faces[1].Weight = 0;
            }
            if (SumWeight == 71)
            {
                if (BrotherKey) BrotherKey.Faces[1].Weight = 0;
            }
        }

        if (Faces[currFace].Weight.CompareTo(44) == 0)
        {
            if (BrotherKey)
            {
                BrotherKey.Faces[2].Weight = 140;
                BrotherKey.Faces[1].Weight = 0;
            }
            Faces[2].Weight = 100;
        }
    }

    /// <summary>
    /// Expects the other collider to carry ColliderDirection; clearing Owner first makes
    /// Chunk.Collision reach every member, this key included.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        collisionDirection =
            other.gameObject.GetComponent<ColliderDirection>().Direction;
        Chunk.SetOwner(null);
        collision = true;
        Chunk.Collision(collision, collisionDirection);
    }
}
