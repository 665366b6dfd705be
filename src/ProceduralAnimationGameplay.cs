/*
 * Adds falling, landing, look-up and random idle behaviour to a character's Animator. Layer 2
 * fades in while not grounded and a landing plays on touchdown. The head turns toward a raised
 * pose while the LookUp bool is set, turning back when it is cleared or when running.
 */
using System;
using UnityEngine;

public class ProceduralAnimationGameplay : MonoBehaviour {
    private Animator anim;
    private bool lookUp;
    private float fallingStrength;

    public Transform headController;
    private float idleTimer;
    private Quaternion headCurrent;
    private Quaternion headOriginal;
    private Quaternion headUp;
    private float headTurnSpeed = 3f;
    private float idleWait = 5f;

    // Use this for initialization
    private void Start() {
        anim = GetComponent<Animator>();
        headOriginal = headController.transform.localRotation;
        headCurrent = headOriginal;
        // Target pose 25 degrees above the starting head angle on z.
        headUp = Quaternion.Euler(new Vector3(0, 0, headController.transform.localEulerAngles.z + 25));
    }

    private void Update() {
        if (!anim.GetBool("Grounded")) {
            anim.SetBool("Blink", false);
            if (fallingStrength < 1) {
                // Rises by 0.01 per frame, so full weight takes 100 frames.
                fallingStrength += 0.01f;
            }
            else {
                fallingStrength = 1;
            }

            anim.SetLayerWeight(2, fallingStrength);
        }
        else if (fallingStrength > 0) {
            fallingStrength = 0;

            anim.SetBool("Blink", true);
            anim.Play("Blend.Landing");
        }

        if (anim.GetBool("LookUp")) {
            lookUp = true;
        }
        else {
            lookUp = false;
        }

        if (anim.GetFloat("RunSpeed") >= 0.01f) {
            lookUp = false;
            headController.transform.localRotation = headOriginal;
        }
    }

    private void FixedUpdate() {
        idleTimer += Time.deltaTime;

        if (idleTimer > idleWait) {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Base.Idle")) {
                anim.SetFloat("Idle", UnityEngine.Random.Range(0.00f, 10.00f));
                anim.SetTrigger("RandomIdle");
            }

            idleTimer = 0;
        }
    }

    // Update is called once per frame
    private void LateUpdate() {
        if (lookUp) {
            // Turns at most 3 degrees per frame, so reaching headUp from the original pose takes
            // about 9 frames.
            headCurrent = Quaternion.RotateTowards(headCurrent, headUp, headTurnSpeed);
        }
        else {
            headCurrent = Quaternion.RotateTowards(headCurrent, headOriginal, headTurnSpeed);
        }

        headController.transform.localRotation = headCurrent;
    }
}
