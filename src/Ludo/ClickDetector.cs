/*
 * Turns a left mouse press into a token click, but only while the UI manager exists and allows
 * token clicks. It casts a zero-length 2D ray at the pointer's world point and calls
 * OnClickOnToken on a hit tagged Token.
 */
using UnityEngine;

namespace Ludo {
    public class ClickDetector : MonoBehaviour {
        private Camera cam;

        void Awake() {
            cam = Camera.main;

        }


        void Update() {
            //Left mouse click
            if (Input.GetMouseButtonDown(0) && InGameUiManager.instance != null && InGameUiManager.instance.CanClickOnToken()) {
                RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null) {

                    if (hit.collider.tag == "Token") {
                        hit.collider.gameObject.GetComponent<TokenScript>().OnClickOnToken();

                    }
                }

            }
        }
    }
}
