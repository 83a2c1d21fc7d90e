/*
 * Drives the game's orthographic camera every frame. While heroes are alive, it either zooms in on
 * a character set through StartZoom, or tracks the hero from GetLeftEndHero while any earlier zoom
 * eases back. With no live heroes it only eases back to the rest view. ZoomIn and ZoomOut move the
 * child camera and change its size, while the follow step moves this object itself, so the two
 * motions stack. Awake records the rest size and local position that ZoomOut and IsStable compare
 * against.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public static GameCamera SP;
    public Animator animator;
    public Camera mainCamera;
    GameCharacter zoomTarget;
    Vector3 originPosition;
    public Vector3 zoomPosition;
    [Range(0, 10)] public float dampingTime = 0.15f;
    [Range(0, 1)] public float dampingOffset = 0.15f;
    Vector3 velocity = Vector3.zero;
    float originSize = 30f;
    public float zoomSize = 15f;
    public float zoomSpeed = 10f;
    public float followSpeed = 10f;
    public float ztoyRate = 0.1f;
    public float ztoyOffset = 10f;
    public float zoomDelay = 0.3f;


    void Awake()
    {
        SP = this;

        // Keeps the horizontal view constant across aspect ratios. A 16:9 screen gives size 30,
        // and a 1024x768 screen gives 768/(1024/16)=12, so 30*12/9=40.
        mainCamera.orthographicSize = 30f * (Screen.height / (Screen.width / 16f)) / 9f;
        originSize = mainCamera.orthographicSize;

        originPosition = mainCamera.transform.localPosition;
    }

    void Start()
    {
        // This runs in Start, after every Awake, so the main camera size computed above is already
        // set when it is copied to the UI camera.
        Singleton<UIManager>.instance.UIRootComponent.UICamera.orthographicSize = mainCamera.orthographicSize;
    }

	void Update()
    {
        if (0 < PlayManager.SP.GetLiveHeroCount())
            FollowUpHeros();
        else if (!IsStable())
            ZoomOut();
	}

    void FollowUpHeros()
    {
        if (zoomTarget != null)
        {
            ZoomIn();
            return;
        }
        // Eases back one step per frame while a finished zoom has not fully unwound, and hero
        // following continues in the same frame.
        if (mainCamera.orthographicSize < originSize || mainCamera.transform.localPosition != originPosition)
            ZoomOut();

        if (GameTimer.SP.cStopped)
            return;

        GameCharacter furthestHero = PlayManager.SP.GetLeftEndHero();
        if (furthestHero == null)
            return;
        Vector3 targetPosition = furthestHero.transform.position;
        Vector3 currentPosition = transform.position;
        targetPosition = new Vector3(targetPosition.x, currentPosition.y, currentPosition.z);
        // Shifts the camera so the hero lands at viewport x equal to dampingOffset, which is 15%
        // from the left by default. SmoothDamp then approaches that point over roughly dampingTime
        // seconds.
        Vector3 origin = mainCamera.WorldToViewportPoint(targetPosition);
        Vector3 offset = targetPosition - mainCamera.ViewportToWorldPoint(new Vector3(dampingOffset, origin.y, origin.z));
        Vector3 destination = transform.position + offset;
        transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampingTime);
    }

    void ZoomIn()
    {
        Vector3 targetPosition = zoomTarget.transform.position;
        Vector3 currentPosition = mainCamera.transform.position;
        // Camera height follows the target's depth. With the default values, a target at z 0 gives
        // originPosition.y + (10+0)*0.1, which is one unit above rest.
        targetPosition = new Vector3(targetPosition.x, originPosition.y + (ztoyOffset + targetPosition.z) * ztoyRate, originPosition.z);
        float distance = Vector3.Magnitude(targetPosition - currentPosition);
        if (0 < distance)
        {
            if (distance < 0.01f)
                distance = 0.01f;
            // The step is proportional to the remaining distance, so motion slows as it closes in.
            // For example, 5 units away at 60 fps with followSpeed 10 moves about 0.83. The 0.01
            // floor keeps the final stretch from crawling.
            mainCamera.transform.position = Vector3.MoveTowards(currentPosition, targetPosition, Time.deltaTime * followSpeed * distance);
        }

        float currentSize = mainCamera.orthographicSize;
        if (zoomSize < currentSize)
        {
            float sizeDistance = currentSize - zoomSize;
            if (sizeDistance < 0.01f)
                sizeDistance = 0.01f;
            // The size uses the same proportional easing and is clamped so it never goes below
            // zoomSize.
            float targetSize = currentSize - Time.deltaTime * zoomSpeed * sizeDistance;
            if (targetSize < zoomSize)
                targetSize = zoomSize;
            mainCamera.orthographicSize = targetSize;
        }
    }

    void ZoomOut()
    {
        Vector3 currentPosition = mainCamera.transform.localPosition;
        float distance = Vector3.Magnitude(originPosition - currentPosition);
        if (0 < distance)
        {
            if (distance < 0.01f)
                distance = 0.01f;
            mainCamera.transform.localPosition = Vector3.MoveTowards(currentPosition, originPosition, Time.deltaTime * followSpeed * distance);
        }

        float currentSize = mainCamera.orthographicSize;
        if (currentSize < originSize)
        {
            float sizeDistance = originSize - currentSize;
            if (sizeDistance < 0.01f)
                sizeDistance = 0.01f;
            float targetSize = currentSize + Time.deltaTime * zoomSpeed * sizeDistance;
            // Clamping to exactly originSize is what lets the exact equality test in IsStable
            // become true.
            if (originSize < targetSize)
                targetSize = originSize;
            mainCamera.orthographicSize = targetSize;
        }
    }

    public void Quack()
    {
        animator.enabled = true;
        // The animator field is enabled here and is disabled again after 1.2 s by TurnOffAnimator.
        mainCamera.GetComponent<Animator>().Play("Quake");
        Invoke("TurnOffAnimator", 1.2f);
    }

    void TurnOffAnimator()
    {
        animator.enabled = false;
    }

    public void StartZoom(GameCharacter target)
    {
        if (target == null)
            return;
        zoomTarget = target;
    }

    public void StopZoom(GameCharacter target)
    {
        if (target == null)
            return;
        // Only the character that started the zoom can end it, while StartZoom simply replaces any
        // earlier target.
        if (zoomTarget != target)
            return;
        zoomTarget = null;
    }

    public bool IsZooming()
    {
        if (zoomTarget != null)
            return true;
        return false;
    }

    public GameCharacter GetZoomingCharacter()
    {
        return zoomTarget;
    }

    public bool IsStable()
    {
        if (mainCamera.orthographicSize == originSize)
            return true;
        return false;
    }
}
