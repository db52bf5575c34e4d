/*
 * Replays a tap animation at the pointer whenever a first touch begins. Show and Hide toggle only
 * the Image, so Update keeps running.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapEffect : MonoBehaviour {

    void Update () {
        if (Input.touchCount > 0) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                gameObject.transform.position = Input.mousePosition;
                // Layer 0 at normalized time 0 restarts the animation, even in the middle of a
                // previous tap.
                GetComponent<Animator> ().Play ("TapEffectStart", 0, 0.0f);
            }
        }
	}

    public void Show() {
        GetComponent<Image> ().enabled = true;
    }

    public void Hide() {
        GetComponent<Image> ().enabled = false;
    }
}
