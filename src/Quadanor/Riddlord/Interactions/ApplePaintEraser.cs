/*
 * Lets the player scrape a mask texture on this mesh. Each drag event, and each frame while State
 * is on, casts a ray from the UI camera through a world point and stamps the brush's dark pixels
 * as black into the mask at the hit UV. The same calls credit coverage to nearby drawing points.
 * Once their average reaches 0.7, IsComplete is set and OnComplete fires once. Awake caches the
 * components and texture sizes that painting relies on, so it must run first.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;

namespace Quadanor.Riddlord.Interactions{
    using Camera = UnityEngine.Camera;
    public class ApplePaintEraser : MonoBehaviour{

        /// <summary>
        /// Set in Awake, so it refers to the last instance that woke.
        /// </summary>
        public static ApplePaintEraser Instance;
        public UnityEvent OnComplete;

        public bool State;
        public bool IsComplete;
        public Texture2D BrushTexture;
        public Texture2D MaskTexture;
        public Texture2D MaskTextureErased;
        public Camera RaycastCamera;
        public Transform Knife;
        public Transform AppleInventoryItem;

        public List<Transform> DrawingPoints;
        /// <summary>
        /// One coverage value in 0..1 per drawing point, matched by index; it must be at least as
        /// long as DrawingPoints.
        /// </summary>
        public List<float> DistancePerPoint;
        /// <summary>
        /// Overwritten in Awake with the drawing point count, so the fill percentage is the average
        /// coverage.
        /// </summary>
        public float FillThreshold;

        MeshCollider m_collider;
        Transform m_transform;
        MeshRenderer m_renderer;
        Material m_material;
        Transform m_cameraTransform;

        const string MASK_TEX_NAME_ID = "_Mask";

        int m_maskTexWidth, m_maskTexHeight, m_brushTexWidth, m_brushTexHeight, m_brushTexHalfWidth, m_brushTexHalfHeight;

        void Awake(){
            Instance = this;
            RaycastCamera = GameObject.Find("CameraUI").GetComponent<Camera>();
            m_transform = GetComponent<Transform>();
            m_collider = m_transform.GetComponent<MeshCollider>();
            m_renderer = m_transform.GetComponent<MeshRenderer>();
            m_material = m_renderer.material;
            m_cameraTransform = RaycastCamera.transform;
            // SetPixel on this texture requires it to be readable.
            MaskTexture = (Texture2D)m_material.GetTexture(MASK_TEX_NAME_ID);
            m_maskTexWidth = MaskTexture.width;
            m_maskTexHeight = MaskTexture.height;
            m_brushTexWidth = BrushTexture.width;
            m_brushTexHeight = BrushTexture.height;
            m_brushTexHalfWidth = m_brushTexWidth / 2;
            m_brushTexHalfHeight = m_brushTexHeight / 2;
            FillThreshold = DrawingPoints.Count;
        }

        void Start () {
            ClearMask();
        }
        
        public void OnBeginDrag(UnityEngine.EventSystems.BaseEventData eventData){
            HandleDrag(eventData);
        }

        public void OnDrag(UnityEngine.EventSystems.BaseEventData eventData){
            HandleDrag(eventData);
        }

        public void OnEndDrag(UnityEngine.EventSystems.BaseEventData eventData){
            HandleDrag(eventData);
        }

        void Update(){
            if(!State) return;
            // Uses a fixed delta of 1, so a drawing point near the knife gains 0.1 coverage per
            // frame.
            PaintRaycastEraser(Knife.position, 1 );
        }

        public void SetState(bool state){
            State = state;
        }

        void HandleDrag(UnityEngine.EventSystems.BaseEventData eventData){
            if(!State) return;
            var ped = (UnityEngine.EventSystems.PointerEventData)eventData;
            // The squared pointer movement is the coverage delta: a 3-pixel move gives 9, adding
            // 0.9 to a nearby point.
            PaintRaycastEraser(ped.pointerCurrentRaycast.worldPosition, ped.delta.sqrMagnitude);
        }

        public void PaintRaycastEraser(Vector3 worldPosition, float delta){
            Debug.DrawRay(m_cameraTransform.position, (worldPosition - m_cameraTransform.position).normalized * 10, Color.red, 5);
            RaycastHit[] hits;
            // Collects all hits, not just the first, so colliders in front do not block painting;
            // only hits on this transform draw.
            hits = Physics.RaycastAll( m_cameraTransform.position, (worldPosition - m_cameraTransform.position).normalized, float.MaxValue);
            foreach( RaycastHit hit in hits ){
                if(hit.transform == m_transform)
                    DrawBrush(hit.textureCoord);
            }
            FillPointsDistance(worldPosition, delta);
        }

        void MoveKnife(Vector3 worldPosition){
            Knife.position = worldPosition;
        }

        void DrawBrush(Vector2 pixelUV){
            // Converts the 0..1 texture coordinate to mask pixels; e.g. UV (0.5, 0.25) on a
            // 512x512 mask gives pixel (256, 128).
            pixelUV.x *= MaskTexture.width;
            pixelUV.y *= MaskTexture.height;
            DrawOnTexture((int)pixelUV.x, (int)pixelUV.y);
        }

        //Highly optimised for sacrificing readability
        void DrawOnTexture(int UVx, int UVy){
            // The brush is centred on the hit pixel. Near the left or bottom edge, the brush
            // columns or rows outside the mask are skipped. For example, with half width 16 at UVx
            // 10, drawing starts at brush column 6, placed at mask column 0.
            int x,
            y = m_brushTexHalfHeight > UVy ? m_brushTexHalfHeight - UVy : 0,
            userTexX = m_brushTexHalfWidth > UVx ? m_brushTexHalfWidth - UVx : 0,
            drawX = Mathf.Clamp(UVx - m_brushTexHalfWidth, 0, m_maskTexWidth),
            drawY = Mathf.Clamp(UVy - m_brushTexHalfHeight, 0, m_maskTexHeight);
            for(x = userTexX; x < m_brushTexWidth; x++) {
                for ( int y2 = y; y2 < m_brushTexHeight; y2++ ) {
                    Color colorOuter = BrushTexture.GetPixel(x, y2);
                    // Only dark brush pixels (brightness under 0.3) erase; lighter pixels leave
                    // the mask as is.
                    if(GetBrightness(colorOuter) < 0.3f)
                        MaskTexture.SetPixel(drawX + x - userTexX, drawY + y2 - y, Color.black);
                }
            }
            // Uploads all changes once per stamp rather than per pixel.
            MaskTexture.Apply();
        }

        public void ClearMask(){
            // Leaves a completed mask untouched.
            if(IsComplete | !MaskTexture)return;
            for(int i = 0; i < m_maskTexWidth; i++) {
                for(int j = 0; j < m_maskTexHeight; j++) {
                    // White marks unerased area; DrawOnTexture writes black.
                    MaskTexture.SetPixel(i,j, Color.white);
                }
            }
            MaskTexture.Apply();
        }

        public void ApplyErasedMask(){
            // Swaps in a separate, already erased texture instead of painting the rest.
            m_material.SetTexture(MASK_TEX_NAME_ID, MaskTextureErased);
        }

        public void ActivateErasingPosition(){
            // Runs on CoroutineHandler's MonoBehaviour rather than on this one.
            Singleton<CoroutineHandler>.Instance.StartCoroutine(ActivateErasingPositionCoroutine());
        }

        System.Collections.IEnumerator ActivateErasingPositionCoroutine(){
            var targetRotation = new Quaternion(0.1710101f, -0.03015368f, 0.1710101f, 0.9698464f);
            float lerp = 0, speed = 1;
            // Lerp grows by deltaTime and is clamped to exactly 1, ending the loop after about a
            // second. Because each step starts from the current rotation, the motion eases out.
            while(lerp != 1){
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0,1);
                AppleInventoryItem.localRotation = Quaternion.Lerp(AppleInventoryItem.localRotation, targetRotation, lerp);
                yield return null;
            }
        }

        public float GetBrightness(Color color){
            // Weighted brightness with green counting most; alpha is ignored.
            return 0.2126f * color.r + 0.7152f * color.g + 0.0722f * color.b;
        }
        
        public void OnAnimationProgress() {
        }

        public void SetColliderState( bool state) {
            m_collider.enabled = state;
        }

        /// <summary>
        /// Credits coverage to drawing points within 0.25 units. A point is credited only if it is
        /// closer than every earlier credited point in list order, so one call can raise several
        /// points.
        /// </summary>
        void FillPointsDistance(Vector3 worldPosition, float delta){
            int index = 0;
            float distanceMin = float.MaxValue, distance;
            foreach(var point in DrawingPoints){
                distance = Vector3.Distance(worldPosition, point.position);
                if(distance < 0.25f && distance < distanceMin){
                    distanceMin = distance;
                    index = DrawingPoints.IndexOf(point);
                    // Each credit adds a tenth of the delta, capped at 1.
                    DistancePerPoint[index] = Mathf.Clamp(DistancePerPoint[index] + delta * 0.1f, 0, 1);
                }
            }
            // Nulling OnComplete afterwards makes the null check skip this block on every later
            // call, so completion fires once.
            if(GetFillPercentage() >= 0.7f && OnComplete != null){
                IsComplete = true;
                OnComplete.Invoke();
                OnComplete = null;
            }
        }

        float GetFillPercentage(){
            float sum = 0;
            DistancePerPoint.ForEach(x=>{
                sum += x;
            });
            // Example: four points at 1, 1, 1 and 0 sum to 3, giving 0.75.
            return sum / FillThreshold;
        }
    }
}
