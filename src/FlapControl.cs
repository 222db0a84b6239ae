/*
 * Moves an aircraft's flaps by firing Animator triggers. flapPos records the last commanded
 * position (0 retracted, 1 takeoff, 2 full) so that retraction can pick the matching trigger. The
 * Animator is looked up on the first call.
 */
using UnityEngine;

public class FlapControl : MonoBehaviour {
    private Animator flapAnim;
    private int flapPos;
    private bool started;

    public void FlapRetract() {
        FlapStart();
        if (flapAnim != null) {
            if (flapPos > 0) {
                // The retract trigger depends on the position being left, and nothing fires at 0.
                if(flapPos == 1) flapAnim.SetTrigger("Retract TO"); else flapAnim.SetTrigger("Retract Full");
            }
        }
        flapPos = 0;
    }

    public void FlapTO() {
        FlapStart();
        if (flapAnim != null) flapAnim.SetTrigger("Extend TO");
        flapPos = 1;
    }

    public void FlapFull() {
        FlapStart();
        if (flapAnim != null) flapAnim.SetTrigger("Extend Full");
        flapPos = 2;
    }

    private void FlapStart() {
        if (!started) {
            started = true;
            flapAnim = transform.GetComponent<Animator>();
        }
    }

}
