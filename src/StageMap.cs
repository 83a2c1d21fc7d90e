/*
 * Scrolls the lobby stage map horizontally in world space, following the position of a tagged UI
 * content RectTransform. Awake collects stage buttons and notices by tag and sorts them by name.
 * Initialize picks the current stage, derives left and right scroll limits from the screen edges
 * and lobby width, places the map on that stage, and sets the UI content so the two match.
 * LateUpdate converts the content position back into a world position each frame and moves front
 * objects by a parallax factor. Mouse and touch handling with inertial slides, elastic overshoot,
 * recovery coroutines, PlayerPrefs storage of the map's x, and world/canvas conversions complete
 * the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageMap : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to this instance, so it refers to the StageMap that woke most recently.
    /// </summary>
    public static StageMap              SP;
    /// <summary>
    /// Scrolling compares startTransform's x against the bounds, while endTransform is used only
    /// with it to measure the lobby width.
    /// </summary>
    public Transform startTransform;
    public Transform endTransform;
    [SerializeField]
    private GameObject      frontObject_;
    private Vector3 startFirstButtonPosition_;
    private Vector3 initLobbyContentPosition_;
    [SerializeField]
    private float           frontScrollSpeed_;
    private RectTransform   lobbyContent_;
    private RectTransform   canvas_rect;
    private Transform[]     noticePositionArray_;       //공지 위치.
    private Transform[]     stageButtonPositionArray_;
    private Transform[]     frontTrasnformArray_;       //앞쪽 물체 Transform.
    private Vector3[]       frontOriginalPositionArray_;

    public float            slidingAcceleration = 1.0f; //슬라이딩 가속도.
    public float            slidingDamping      = 1.0f; //댐핑 단, 역방향.
    /// <summary>
    /// The recover coroutines use recoverAcceleration as a constant speed in world units per
    /// second. elasticity is the world distance the map may overshoot a bound while dragging.
    /// </summary>
    public float            recoverAcceleration = 1.0f; //복구 가속.
    public float            elasticity          = 1.0f; //탄성 한계.
    
    /// <summary>
    /// This PlayerPrefs key holds the map's world x.
    /// </summary>
    private readonly string KEY_SCROLLED_DISTANCE = "ScrolledDistance";

    /// <summary>
    /// These are limits for startTransform.x. Past rightBoundPosition, the lobby start sits right
    /// of the screen's left edge; past leftBoundPosition, the lobby end sits left of the screen's
    /// right edge.
    /// </summary>
    private Vector3 rightBoundPosition; //! 오른쪽 한계 선.
    private Vector3 leftBoundPosition;  //! 왼쪽 한계 선.
    private Vector3 elasticityPosition; //! 탄성 한계.
    private bool    touchOn;            //! 터치 온
    private Vector3 onPosition;         //! 손가락 뗀 지점.
    private Transform   buttonTransform;    //! 충돌체.
    /// <summary>
    /// Holds the horizontal world distance of the latest drag step, whose sign tells the slide
    /// coroutines which way to move.
    /// </summary>
    private float   slidingVector;      //! 터치로 부터 이동량.


    
    private int currentStageIndex;

    public Transform[] NoticePositionArray
    {
        get { return noticePositionArray_; }
    }

    public Transform[] StageButtonPositionArray
    {
        get { return stageButtonPositionArray_; }
    }

    /// <summary>
    /// Tags give no order, so button and notice arrays are indexed by name order. Names are
    /// compared as strings, so "Stage10" sorts before "Stage2" unless the digits are padded.
    /// </summary>
    void Awake()
    {
        SP = this;

        //---------------------------------------------------------
        // Stage Ins...
        //---------------------------------------------------------
        GameObject[] objs = GameObject.FindGameObjectsWithTag("LobbyStage");
        stageButtonPositionArray_ = new Transform[objs.Length];
        for (int i = 0; i < objs.Length; ++i)
        {
            stageButtonPositionArray_[i] = objs[i].transform;
        }
        Array.Sort (stageButtonPositionArray_,
                    (trans1, trans2) => trans1.name.CompareTo(trans2.name));

        //---------------------------------------------------------
        // Notice Ins...
        //---------------------------------------------------------
        GameObject[] noticeObjs = GameObject.FindGameObjectsWithTag("LobbyNotice");
        noticePositionArray_ = new Transform[noticeObjs.Length];
        for(int i = 0; i < noticeObjs.Length; ++i)
        {
            noticePositionArray_[i] = noticeObjs[i].transform;
        }
        Array.Sort (noticePositionArray_,
                    (trans1,trans2) => trans1.name.CompareTo(trans2.name));

        // The first Canvas found supplies the size used by WorldToCanvas and CanvasToWorld.
        canvas_rect = GameObject.FindObjectOfType<Canvas>().transform as RectTransform;
    }

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // 인 게임에서 돌아왔을 때 테스트.
        currentStageIndex = Singleton<GameManager>.instance.FinallySelectedStage;
        // -1 means no stage was chosen in game. The highest played stage is tried next, and if
        // that is also -1 the last button is used. The result indexes the button array directly,
        // so it must be below the number of LobbyStage objects.
        if (currentStageIndex == -1)
            currentStageIndex = DataBank.GetPlayHighestStage();

        currentStageIndex = currentStageIndex != -1 ? currentStageIndex : stageButtonPositionArray_.Length - 1;
        Vector3 currentStagePosition = stageButtonPositionArray_[currentStageIndex].position;
        // The lobby width fixes how far left the map may scroll.
        float lobbyWidth = endTransform.position.x - startTransform.position.x;

        //! left & right bound position.
        rightBoundPosition = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, Screen.height * 0.5f, 0f));
        // The right bound is the world point at the screen's left edge. The left bound is the
        // world point at the right edge, moved left by the lobby width. With screen edges at -5
        // and 5 and a width of 30, start may range from -25 to -5.
        leftBoundPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height * 0.5f, 0f));
        leftBoundPosition.x = leftBoundPosition.x - lobbyWidth;

        //---------------------------------------------------------
        transform.position  = new Vector3(-stageButtonPositionArray_[0].position.x, 0.0f, 0.0f);

        // The map is first placed at the first stage and clamped to the right bound. The button,
        // notice and profile setup below therefore runs with that placement, before the map moves
        // to the current stage.
        if (transform.position.x > rightBoundPosition.x)
            transform.position = rightBoundPosition;

        //---------------------------------------------------------
        StageButtonControl.SP.Initilaize();
        StageNoticeControl.SP.Initilaize();
        ProfileControl.SP.StartLocate();


        //---------------------------------------------------------
        // 전면 Front Objs...
        //---------------------------------------------------------
        GameObject[] frontObjs = GameObject.FindGameObjectsWithTag("LobbyFront");
        Array.Sort (frontObjs,
                    (param1, param2) => param1.name.CompareTo(param2.name));

        // Original positions come from the name-sorted LobbyFront objects, but the transforms
        // moved in LateUpdate are frontObject_'s children in child order. LateUpdate pairs them by
        // index, so frontObject_ needs at least as many children as there are LobbyFront objects.
        frontOriginalPositionArray_ = new Vector3[frontObjs.Length];
        for (int i = 0; i < frontObjs.Length; ++i)
        {
            frontOriginalPositionArray_[i] = frontObjs[i].transform.position;
        }

        frontTrasnformArray_ = new Transform[frontObject_.transform.childCount];
        for (int i = 0; i < frontObject_.transform.childCount; ++i)
        {
            frontTrasnformArray_[i] = frontObject_.transform.GetChild(i);
        }

        //---------------------------------------------------------
        startFirstButtonPosition_ = Camera.main.ScreenToWorldPoint (StageButtonControl.SP.FirstButtonPosition);

        // z is zeroed so that assigning a bound as the map position keeps the map on the z = 0
        // plane.
        rightBoundPosition.z    = 0.0f;
        leftBoundPosition.z     = 0.0f;

        elasticityPosition      = new Vector3 (elasticity, 0.0f, 0.0f);

        //---------------------------------------------------------
        transform.position  = new Vector3 (-currentStagePosition.x, 0.0f, 0.0f);

        // The second placement puts the map at the negated x of the current stage, clamped to both
        // bounds.
        if ( rightBoundPosition.x < transform.position.x)
            transform.position = rightBoundPosition;

        else if ( leftBoundPosition.x > transform.position.x)
            transform.position = leftBoundPosition;


        //---------------------------------------------------------
        // Lobby Stage Scene Content Position 설정.
        //---------------------------------------------------------
        Vector3 offset      =     WorldToCanvas (transform.position)         // Camera  To Canvas (Now)
                                - WorldToCanvas (rightBoundPosition);       // Camera  To Canvas (Start)

        // initLobbyContentPosition_ is the canvas position of the right bound, and the content is
        // offset from it by the map's distance from that bound. As a result, LateUpdate's
        // CanvasToWorld(content + init) reproduces the map's x at start.
        initLobbyContentPosition_   = WorldToCanvas (rightBoundPosition);

        // The object found with the LobbyContent tag supplies, through its anchored position, the
        // map's position on every frame from here on.
        lobbyContent_ = GameObject.FindGameObjectWithTag ("LobbyContent").transform as RectTransform;
        lobbyContent_.anchoredPosition3D = new Vector3 (offset.x, 0.0f, 0.0f);
    }
    /// <summary>
    /// The content's anchored position plus the starting canvas offset is converted back to world
    /// space to place the map.
    /// </summary>
    void LateUpdate ()
    {
        //---------------------------------------------------------
        // 스테이지 씬 카메라 이동.
        //---------------------------------------------------------
        transform.position = CanvasToWorld (lobbyContent_.anchoredPosition3D + initLobbyContentPosition_);


        //---------------------------------------------------------
        // 로비 Stage 배경 이동
        // 오른쪽 맨 끝이 0이므로 이동에 대한것만.
        //---------------------------------------------------------
        Vector3 parallex = (transform.position - rightBoundPosition);
        // Example: with frontScrollSpeed_ 0.5, the map 4 units left of the right bound, and a
        // front object originally at x 10, the object goes to 10*0.5 + (-4*0.5) = 3, shifted 5
        // units toward negative z.
        Vector3 scrollposition = parallex * frontScrollSpeed_; // 실제 이동 벡터.


        for (int i = 0; i < frontOriginalPositionArray_.Length; ++i)
        {
            Vector3 originalPosition = frontOriginalPositionArray_[i];
            frontTrasnformArray_[i].position = new Vector3(originalPosition.x * frontScrollSpeed_ + scrollposition.x, originalPosition.y, originalPosition.z - 5f);
        }
    }

    /// <summary>
    /// Ignores input while two or more touches are down. Otherwise it follows the left mouse
    /// button, which Unity also drives from single touches by default. Drag and release only act
    /// when a press set touchOn.
    /// </summary>
    void HandleTouch()
    {
        if ( 2 <= Input.touchCount )
            return;

        //---------------------------------------------------------
        // 마우스 클릭.
        //---------------------------------------------------------
        if ( Input.GetMouseButtonDown(0))
        {
            HandleTouchBeging (Input.mousePosition);
        }
        else if ( Input.GetMouseButton(0))
        {
            if ( touchOn )
            {
                HandleTouchMove(Input.mousePosition);
            }
        }
        else if ( Input.GetMouseButtonUp(0))
        {
            if ( touchOn )
            {
                HandleTouchEnd(Input.mousePosition);
            }
        }

    }

    void HandleTouchBeging (Vector2 mousePos)
    {
        // Stops any running slide or recovery before a new drag. The coroutines are stopped by
        // name, matching how HandleTouchEnd starts them by name.
        if(slidingVector < 0f)
        {
            StopCoroutine("SlidingLeft");
        }
        else if ( 0f < slidingVector)
        {
            StopCoroutine("SlidingRight");
        }

        if ( startTransform.position.x < leftBoundPosition.x)
        {
            StopCoroutine("RecoverToLeftBound");
        }
        else if ( rightBoundPosition.x < startTransform.position.x)
        {
            StopCoroutine("RecoverToRightBound");
        }

        slidingVector   = 0f;
        touchOn         = true;

        Vector3 v = Camera.main.ScreenToWorldPoint (mousePos);

        // A zero-direction 2D raycast returns the collider under the point. A hit tagged
        // StageButton is remembered so the release can check it lands on the same button.
        RaycastHit2D hit = Physics2D.Raycast ( v, Vector2.zero);
        onPosition = v;
        buttonTransform = null;

        if ( hit && hit.transform.tag == "StageButton")
        {
            buttonTransform = hit.transform;
        }
    }

    void HandleTouchMove (Vector2 mousePos)
    {
        Vector3 v = Camera.main.ScreenToWorldPoint (mousePos);
        // Each drag event moves the map by the world x travelled since the last event, and
        // onPosition is updated last so every step is a delta.
        slidingVector = v.x - onPosition.x;

        Vector3 position = transform.position;
        position.x += slidingVector;
        transform.position = position;

        // Overshoot past a bound is capped: the map is snapped to sit elasticity beyond that
        // bound.
        if ( rightBoundPosition.x + elasticity < startTransform.position.x )
        {
            transform.position = rightBoundPosition + elasticityPosition;
        }

        if (leftBoundPosition.x - elasticity > startTransform.position.x)
        {           
            transform.position = leftBoundPosition - elasticityPosition;
        }
        
        onPosition = v;  
    }

    void HandleTouchEnd (Vector2 mousePos)
    {
        //---------------------------------------------------------
        // 충돌체를 판단한다.
        //---------------------------------------------------------
        RaycastHit2D hit = Physics2D.Raycast ( 
            Camera.main.ScreenToWorldPoint(mousePos), 
            Vector2.zero);

        // A tap counts only when the release hits the same button the press hit. The scroll
        // position is saved whenever that object has a StageButton, selectable or not.
        if ( hit && hit.transform == buttonTransform )
        {
            StageButton stageButton = hit.transform.gameObject.GetComponent<StageButton>();
            if (stageButton != null)
            {
                if (stageButton.selectable)
                {
                    if (stageButton.stressTest)
                    {
                        stageButton.LoadStressScene();
                    }
                    else
                    {
                        stageButton.LoadGameScene();
                    }
                }

                SaveScolledDistance();
            }
        }

        //---------------------------------------------------------
        // 초기화.
        //---------------------------------------------------------
        touchOn = false;

        Vector3 v = Camera.main.ScreenToWorldPoint (mousePos);
        // The last step's delta becomes the release speed for the inertial slide.
        slidingVector = v.x - onPosition.x;

        // Inside both bounds, the map keeps sliding in the drag direction. Past a bound, it moves
        // back to that bound instead, and a zero delta starts no slide.
        if( leftBoundPosition.x < startTransform.position.x && startTransform.position.x < rightBoundPosition.x)
        {
            if (slidingVector < 0f)
            {
                StartCoroutine("SlidingLeft");
            }
            else if (0f < slidingVector)
            {
                StartCoroutine("SlidingRight");
            }
        }
        else    // 양쪽으로 벗어났다!
        {
            if ( startTransform.position.x < leftBoundPosition.x)
            {
                StartCoroutine("RecoverToLeftBound");
            }
            else if ( rightBoundPosition.x < startTransform.position.x)
            {
                StartCoroutine("RecoverToRightBound");
            }
        }
    }

    /// <summary>
    /// Returns true from a press handled by HandleTouchBeging until its release.
    /// </summary>
    public bool IsTouchOn()
    {
        return touchOn;
    }

    #region Coroutine
    /// <summary>
    /// Moves the map by slidingVector * slidingAcceleration per second while reducing slidingVector
    /// by slidingDamping per second, so 0.3 with damping 1 stops after about 0.3 s. Reaching the
    /// right bound snaps the map to it and ends the slide.
    /// </summary>
    IEnumerator SlidingRight()
    {
        while ( 0f < slidingVector)
        {
            Vector3 position = transform.position;
            position.x += slidingVector * slidingAcceleration * Time.deltaTime;
            transform.position = position;

            //! Check Bound overed.
            if ( rightBoundPosition.x < startTransform.position.x)
            {
                transform.position  = rightBoundPosition;
                slidingVector       = 0f;
            }

            //! Calulate Damped.
            if ( 0f < slidingVector)
            {
                slidingVector -= Time.deltaTime * slidingDamping;
            }
            else
            {
                slidingVector = 0f;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Mirrors SlidingRight for a negative slidingVector and stops at the left bound.
    /// </summary>
    IEnumerator SlidingLeft()
    {
        while ( slidingVector < 0f)
        {
            Vector3 position = transform.position;
            position.x += slidingVector * slidingAcceleration * Time.deltaTime;
            transform.position = position;

            // Check Bound overed.
            if ( leftBoundPosition.x > startTransform.position.x)
            {
                transform.position  = leftBoundPosition;
                slidingVector       = 0f;
            }

            //! Calculate damped.
            if ( slidingVector < 0f)
            {
                slidingVector += Time.deltaTime * slidingDamping;
            }
            else
            {
                slidingVector = 0f;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Moves right at recoverAcceleration units per second until startTransform is back inside the
    /// left bound, snapping to the bound if a step passes it.
    /// </summary>
    IEnumerator RecoverToLeftBound()
    {
        while ( startTransform.position.x < leftBoundPosition.x)
        {
            Vector3 position = transform.position;
            position.x += recoverAcceleration * Time.deltaTime;
            transform.position = position;

            if ( leftBoundPosition.x < startTransform.position.x)
            {
                transform.position = leftBoundPosition;
            }
            
            yield return null;
        }
    }

    /// <summary>
    /// Mirrors RecoverToLeftBound, moving left until startTransform is back inside the right bound.
    /// </summary>
    IEnumerator RecoverToRightBound()
    {
        while ( rightBoundPosition.x < startTransform.position.x)
        {
            Vector3 position = transform.position;
            position.x -= recoverAcceleration * Time.deltaTime;
            transform.position = position;

            if ( startTransform.position.x < rightBoundPosition.x)
            {
                transform.position = rightBoundPosition;
            }

            yield return null;
        }
    }
    #endregion

    #region Scrolled Distance Save & Recover
    /// <summary>
    /// Stores only the map's world x. RecoverScrolledDistance restores it with y and z at 0, and
    /// does nothing if no value was ever saved.
    /// </summary>
    void SaveScolledDistance()
    {
        PlayerPrefs.SetFloat (KEY_SCROLLED_DISTANCE, transform.position.x);
    }

    void RecoverScrolledDistance()
    {
        if ( false == PlayerPrefs.HasKey(KEY_SCROLLED_DISTANCE))
            return;

        transform.position = new Vector3(PlayerPrefs.GetFloat(KEY_SCROLLED_DISTANCE), 0f, 0f);
    }

    #endregion


    /// <summary>
    /// 월드 상의 좌표를 캔버스 UI 상의 좌표로 변경해 주는 함수
    /// </summary>
    /// <param name="world_position">World position.</param>
    /// <param name="camera">Camera.</param>
    public Vector3 WorldToCanvas (Vector3 world_position, Camera camera = null)
    {
        if ( null == camera )   camera = Camera.main;

        // Viewport coordinates run 0..1 from the bottom-left. Scaling by the canvas size and
        // subtracting half centres them on the canvas, so viewport x 0.25 on a 1080-wide canvas
        // gives 270 - 540 = -270.
        var viewport_position   = camera.WorldToViewportPoint (world_position);
        return new Vector3 (viewport_position.x * canvas_rect.sizeDelta.x - canvas_rect.sizeDelta.x * 0.5f,
                            viewport_position.y * canvas_rect.sizeDelta.y - canvas_rect.sizeDelta.y * 0.5f,
                            0.0f);
    }

    public Vector3 CanvasToWorld(Vector3 canvasPosition, Camera camera = null)
    {
        if (null == camera) camera = Camera.main;

        // Inverts WorldToCanvas: (-270 + 540) / 1080 gives back viewport x 0.25. The viewport z of
        // 0 places the result at zero depth from the camera.
        var viewportPosition = new Vector3(
            (canvasPosition.x + canvas_rect.sizeDelta.x * 0.5f) / canvas_rect.sizeDelta.x,  // half of canvas width.
            (canvasPosition.y + canvas_rect.sizeDelta.y * 0.5f) / canvas_rect.sizeDelta.y,  // half of canvas height.
            0.0f);
        return camera.ViewportToWorldPoint(viewportPosition);
    }
}
