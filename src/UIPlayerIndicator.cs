/*
 * Moves the indicator and its animation onto the ball, sets the localized label, plays the
 * animation once, then hides both objects.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class UIPlayerIndicator : MonoBehaviour {
	public Transform Indicator;
    public Animation Anim;
    public Transform Ball;
    public Text TfLabel;

    public IEnumerator WaitForAnimation() {
        transform.position = Ball.position;
        Anim.transform.position = Ball.position;

        TfLabel.text = LocalizationManager.Instance.GetLocaleString("gameplay_you");


        Anim.gameObject.SetActive(true);
        Anim.Rewind();
        Anim.Play();

        // Waits exactly the length of the current clip before hiding.
        yield return new WaitForSeconds(Anim[Anim.clip.name].length);

        Anim.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
