/*
 * Moves the camera smoothly after a target, held yOffset above it. Setting cinematicTrigger
 * toggles letterbox bars and a new yOffset through coroutines. ShakeCamera jitters the view around
 * ogPos, the follow position that Update saves each frame. Awake turns off vsync and caps the
 * frame rate at 60.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraSystem : MonoBehaviour
{
    public Transform target;
    public float smoothTime = 0.15f;
    public float yOffset = 2f;
    /// <summary>
    /// A one-shot flag: Update handles it and clears it in the same frame.
    /// </summary>
    public bool cinematicTrigger = false;
    [SerializeField] private AnimationCurve animationCurve;
    [SerializeField] private Transform bottomBar;
    [SerializeField] private Transform topBar;
    private Vector2 clampMin;
    private Vector2 clampMax;
    private Vector3 velocity = Vector3.zero;

    [SerializeField] private float shakePower = 0f;
    [SerializeField] private float shakeDuration = 0f;
    private Vector3 ogPos;

    private bool cinematic = false;

    private void Awake() 
    {
        // vSync is turned off so that targetFrameRate takes effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
    }

    private void Start() 
    {
        if(target == null)
        {
        }    
    }

    private void Update() 
    {
        if(cinematicTrigger)
        {
            cinematic = !cinematic;
            if(cinematic)
            {   
                // Entering cinematic mode moves each bar inward by its own collider height and
                // lowers the offset to 1.325.
                float yBot = topBar.localPosition.y - topBar.GetComponent<BoxCollider2D>().bounds.size.y;
                float yTop = bottomBar.localPosition.y + bottomBar.GetComponent<BoxCollider2D>().bounds.size.y;
                
                StartCoroutine(ChangeOffset(1.325f, animationCurve, 0.65f));
                StartCoroutine(Tween(topBar, yBot, animationCurve, 0.6f));
                StartCoroutine(Tween(bottomBar, yTop, animationCurve, 0.6f));
            }
            else
            {
                // Leaving cinematic mode moves the bars back out by the same heights and restores
                // the offset to 3.
                float yTop = topBar.localPosition.y + topBar.GetComponent<BoxCollider2D>().bounds.size.y;
                float yBot = bottomBar.localPosition.y - bottomBar.GetComponent<BoxCollider2D>().bounds.size.y;

                StartCoroutine(ChangeOffset(3f, animationCurve, 0.65f));
                StartCoroutine(Tween(topBar, yTop, animationCurve, 0.6f));
                StartCoroutine(Tween(bottomBar, yBot, animationCurve, 0.6f));
            }
            
            cinematicTrigger = false;
        }

        if (target != null)
        {
            Vector3 targetPos = new Vector3(target.position.x, target.position.y + yOffset, transform.position.z);

            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref velocity, smoothTime);

            // ogPos is the unshaken position that ShakeCamera returns to.
            ogPos = transform.position;
        }
    }

    /// <summary>
    /// Strength and length are read once at the start. With shakeDuration 0 the loop never runs and
    /// the camera just snaps to ogPos.
    /// </summary>
    public IEnumerator ShakeCamera()
    {
        float shakeStrength = shakePower;
        float shakeLength = shakeDuration;
        Vector2 randCircle;

        while (shakeLength > 0)
        {
            // Starting each frame from ogPos keeps random offsets from piling up. Waiting for end
            // of frame applies each offset after Update has moved ogPos.
            transform.position = ogPos;
            randCircle = Random.insideUnitCircle * shakeStrength;

            transform.position = new Vector3(transform.position.x + randCircle.x, transform.position.y + randCircle.y, transform.position.z);
            shakeLength -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.position = ogPos;
    }
    
    /// <summary>
    /// Each frame moves yOffset the curve's fraction of the remaining distance, measured from the
    /// current value rather than the start. From 3 toward 1.325 with ratio 0.5 it becomes 2.1625.
    /// It lands exactly on the target when the curve reaches 1 at the end.
    /// </summary>
    private IEnumerator ChangeOffset(float offset, AnimationCurve curve, float time)
    {
        float timer = Time.time;
        float diff = 0;
        while(diff < 1)
        {   
            diff = Time.time - timer; 
            if(diff < time)
            {
                diff /= time;
            }
            else
            {
                diff = 1;
            }

            float ratio = curve.Evaluate(diff); 
            yOffset = (offset - yOffset) * ratio + yOffset;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Uses the same relative stepping as ChangeOffset, but on the bar's localPosition, and keeps
    /// its starting x and z.
    /// </summary>
    private IEnumerator Tween(Transform obj, float yCoord, AnimationCurve curve, float time)
    {
        float timer = Time.time;
        float diff = 0;
        Vector3 target = new Vector3(obj.localPosition.x, yCoord, obj.localPosition.z);
        while(diff < 1)
        {   
            diff = Time.time - timer; 
            if(diff < time)
            {
                diff /= time;
            }
            else
            {
                diff = 1;
            }

            float ratio = curve.Evaluate(diff);
            float xPos = (target.x - obj.localPosition.x) * ratio + obj.localPosition.x;
            float yPos = (target.y - obj.localPosition.y) * ratio + obj.localPosition.y;
            Vector3 newPos = new Vector3(xPos, yPos, target.z);
            obj.localPosition = newPos;
            yield return new WaitForEndOfFrame();
        }
    }
}
