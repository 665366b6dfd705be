/*
 * Drives a character's head and hands on top of its Animator. Objects carrying ObjectOfInterest
 * are tracked while inside the trigger collider, whose offset is mirrored when the puppet flips.
 * LateUpdate turns the head toward the first noticeable one through RotateHead and eases it back
 * otherwise. FixedUpdate fires random idle animations until something is grabbed. TakeObject moves
 * grabObject into the front hand socket and weights up the hand and blend layers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProceduralAnimation : MonoBehaviour {
    private Animator anim;
    private int noticeableIndex;
    public float limit = 0.7f;
    /// <summary>
    /// Scales the per-frame Slerp step: at 60 fps, 10 gives t of about 0.17, so each frame covers
    /// roughly a sixth of the remaining angle.
    /// </summary>
    public float reactionTime = 10f;
    private float idleTimer;
    public bool randomIdle = true;
    private float idleWait = 5f;
    private bool lookAt, headMovement;
    private bool lookUp;
    private bool grabbed;
    private int handLayer, blendLayer;
    private Quaternion headCurrent;
    private Vector3 headTo;
    /// <summary>
    /// The unflipped offset, kept so flipping mirrors x from this value instead of toggling the
    /// current offset.
    /// </summary>
    private Vector3 originSight;

    public Transform headController;
    public Transform frontHandSocket;
    public GameObject grabObject;

    public string handLayerName;
    public string blendLayerName;
    private bool blendLayerActive;
    private bool handLayerActive;
    private List<GameObject> objectsOfInterest = new List<GameObject>();

    private void Start() {
        anim = GetComponent<Animator>();
        originSight = GetComponent<CircleCollider2D>().offset;

        headCurrent = headController.transform.localRotation;

        // A layer whose name isn't found leaves its index at 0, which TakeObject reads as no
        // layer, so the base layer can't serve as the hand or blend layer.
        for (int i = 0; i < anim.layerCount; i++) {
            if (anim.GetLayerName(i) == handLayerName) {
                handLayer = i;
            }

            if (anim.GetLayerName(i) == blendLayerName) {
                blendLayer = i;
            }
        }
    }

    private void OnEnable() {
        // Reapplies weights after the component is re-enabled; both flags are false until
        // TakeObject runs, so anim is not touched before Start assigns it.
        if (handLayerActive) {
            anim.SetLayerWeight(handLayer, 1);
        }

        if (blendLayerActive) {
            anim.SetLayerWeight(blendLayer, 1);
        }
    }

    // Update is called once per frame
    private void Update() {
        // Running cancels head movement, leaving the head to the animation.
        if (anim.GetFloat("RunSpeed") >= 0.01f) {
            headMovement = false;
        }

        if (GetComponent<Puppet2D_GlobalControl>().flip) {
            GetComponent<CircleCollider2D>().offset = new Vector3(-originSight.x, originSight.y, originSight.z);
        }
        else {
            GetComponent<CircleCollider2D>().offset = new Vector3(originSight.x, originSight.y, originSight.z);
        }
    }

    private void FixedUpdate() {
        if (randomIdle) {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so idleWait is in
            // seconds; the timer resets every 5 seconds even when no idle fires.
            idleTimer += Time.deltaTime;

            if (idleTimer > idleWait) {
                if (!grabbed) {
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base.Idle")) {
                        anim.SetFloat("Idle", Random.Range(0.00f, 10.00f));
                        anim.SetTrigger("RandomIdle");
                    }
                }

                idleTimer = 0;
            }
        }
    }

    private void LateUpdate() {
        if (objectsOfInterest.Count > 0) {
            bool closestFound = false;
            // The list is in entry order, so the chosen object is the earliest-entered noticeable
            // one, not the nearest.
            for (int i = 0; i < objectsOfInterest.Count; i++) {
                if (objectsOfInterest[i].GetComponent<ObjectOfInterest>().noticeable && !closestFound) {
                    noticeableIndex = i;
                    closestFound = true;
                    lookAt = true;
                    headMovement = true;

                    break;
                }

                lookAt = false;
            }

            if (closestFound) {
                if (headController != null) {
                    RotateHead();
                }
                else {
                    Debug.Log("No head controller assigned!");
                }
            }
        }
        else {
            // With nothing in range, the target becomes the head's present angles, so the head
            // stops turning toward any earlier target.
            headTo = headController.transform.localEulerAngles;
            lookAt = false;
        }


        if (headMovement) {
            if (!lookUp) {
                if (!lookAt) {
                    // Movement ends once the eased rotation is within 0.05 degrees of the target.
                    if (Quaternion.Angle(headCurrent, Quaternion.Euler(headTo)) < 0.05f) {
                        headMovement = false;
                        Debug.Log("headMovement off");
                    }
                    else {
                        RotateHead();
                    }
                }
            }
            else {
                headTo = new Vector3(0, 0, headController.transform.localEulerAngles.z + 20);
            }

            // headCurrent carries the eased rotation across frames, so the blend continues
            // smoothly even when the animation writes its own pose to the head.
            headCurrent = Quaternion.Slerp(headCurrent, Quaternion.Euler(headTo), Time.deltaTime * reactionTime);
            headController.localRotation = headCurrent;
        }
    }

    private void RotateHead() {
        // Guards against an index left stale after objects exit the trigger or none is noticeable.
        if (objectsOfInterest.Count <= 0 || noticeableIndex >= objectsOfInterest.Count || !lookAt) {
            headTo = new Vector3(headController.transform.localEulerAngles.x,
                headController.transform.localEulerAngles.y,
                headController.transform.localEulerAngles.z);
            return;
        }

        Vector3 dir = objectsOfInterest[noticeableIndex].transform.position - headController.transform.position;

        // Angle of the object from the head in world degrees. For a direction of (1,1) it is 45,
        // above 10, so the target is 20 degrees above the current z; for (1,-1) it is -45, below
        // -20, so it is 10 below; for (1,0.1) it is about 5.7, used as is.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;


        if (angle < -20) {
            headTo = new Vector3(headController.transform.localEulerAngles.x,
                headController.transform.localEulerAngles.y,
                headController.transform.localEulerAngles.z - 10);
        }
        else if (angle > 10) {
            headTo = new Vector3(headController.transform.localEulerAngles.x,
                headController.transform.localEulerAngles.y,
                headController.transform.localEulerAngles.z + 20);
        }
        else {
            headTo = new Vector3(headController.transform.localEulerAngles.x,
                headController.transform.localEulerAngles.y,
                headController.transform.localEulerAngles.z + angle);
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.GetComponent<ObjectOfInterest>()) {
            objectsOfInterest.Add(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (objectsOfInterest.Contains(other.gameObject)) {
            objectsOfInterest.Remove(other.gameObject);
        }
    }

    // Plays the animations for monty picking up an object and attaches it to the front hand socket
    public void TakeObject() {
        if (grabObject) {
            Animator giver = null;

            // The giver is found before reparenting, because afterwards the parent chain would
            // lead to this character's own Animator.
            if (grabObject.GetComponentInParent<Animator>()) {
                giver = grabObject.GetComponentInParent<Animator>();
            }

            CustomSortingLayer[] cs = grabObject.GetComponentsInChildren<CustomSortingLayer>();

            for (int i = 0; i < cs.Length; i++) {
                cs[i].sortingLayer = CustomSortingLayer.SortingLayers.Player;
                cs[i].sortingOrder = 8;
                cs[i].UpdateLayer();
            }

            if (grabObject.GetComponent<Collider2D>()) {
                // Disabling the collider keeps the held object out of further trigger contacts.
                grabObject.GetComponent<Collider2D>().enabled = false;
            }

            grabObject.transform.parent = frontHandSocket; // Makes the grabbed object a child of the front hand socket
            grabObject.transform.localPosition = Vector3.zero;
            grabObject.transform.localRotation = Quaternion.Euler(Vector3.zero);

            if (grabObject.GetComponent<ObjectOfInterest>()) {
                // No longer noticeable, so the head stops looking at the object in hand.
                grabObject.GetComponent<ObjectOfInterest>().noticeable = false;
            }

            if (handLayer != 0) {
                anim.SetLayerWeight(handLayer, 1);
                handLayerActive = true;
            }

            if (blendLayer != 0) {
                anim.SetLayerWeight(blendLayer, 1);
                blendLayerActive = true;
            }

            // Blocks random idles from here on.
            grabbed = true;

            if (giver && giver.GetComponent<PlayState>()) {
                giver.GetComponent<PlayState>().Give();
            }
        }
    }
}
