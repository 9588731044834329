/*
 * Animates a pooled explosion that faces the camera. Setup resets the scale, sprite and haze, then
 * starts Explode. Explode grows the object from zero to fullSize, switches to the second spark
 * sprite, waits 0.08 s, plays the remaining spark frames and fades the haze, then deactivates the
 * object. SparkSize grows the sparks in parallel until SparkFrame clears the sprite.
 */
using System.Collections;
using UnityEngine;

public class Explosion : MonoBehaviour {

	/// <summary>
	/// Needs at least two sprites: index 0 is shown at setup, index 1 after expansion, and indices
	/// from 2 onward play as frames.
	/// </summary>
	public Sprite[] sparkSprite;

	private float expandSpeed = 20;
	private float sparkExpandSpeed = 1.25f;
	private float sparkFrameSpeed = 0.03f;
	private float hazeFadeSpeed = 1;

	private SpriteRenderer sparkRend;
	private SpriteRenderer hazeRend;
	private Color hazeColor;
	private GameObject core;
	private Transform spark;
	private Vector3 sparkScale;

	private void Awake () {
		core = transform.Find("explosionCore").gameObject;
		spark = transform.Find("explosionSparks");
		sparkScale = spark.localScale;
		sparkRend = spark.GetComponent<SpriteRenderer>();
		hazeRend = transform.Find("explosionHaze").GetComponent<SpriteRenderer>();
		hazeColor = hazeRend.color;
	}

	private void LateUpdate () {
		// LateUpdate turns it toward the camera after everything else has moved this frame.
		transform.LookAt(Camera.main.transform.position);
	}

	public void Setup (float fullSize) {
		transform.localScale = Vector3.zero;
		sparkRend.sprite = sparkSprite[0];
		spark.localScale = sparkScale;
		spark.localEulerAngles = new Vector3(0, 0, Random.Range(0,360));
		hazeColor.a = 0;
		hazeRend.color = hazeColor;

		core.SetActive(true);
		StartCoroutine(Explode(fullSize));
	}

	private IEnumerator Explode (float fullSize) {
		Vector3 expanded = Vector3.one * fullSize;

		// For example, fullSize 5 at expandSpeed 20 takes about 0.25 s. The overshoot is snapped
		// to the exact size afterwards.
		while (transform.localScale.x < expanded.x) {
			transform.localScale = transform.localScale + Vector3.one * expandSpeed * Time.deltaTime;
			yield return null;
		}

		transform.localScale = expanded;

		StartCoroutine(SparkSize());

		yield return null;

		sparkRend.sprite = sparkSprite[1];

		yield return new WaitForSeconds(0.08f);

		StartCoroutine(SparkFrame());

		core.SetActive(false);
		// hc falls from 1 to 0 at hazeFadeSpeed per second, so the haze alpha drops from about 1
		// to 0 over roughly one second.
		float hc = 1;
		while (hc > 0) {
			hc -= hazeFadeSpeed * Time.deltaTime;
			hazeColor.a = Mathf.Lerp(0, 1, hc);
			hazeRend.color = hazeColor;
			yield return null;
		}

		gameObject.SetActive(false);
	}

	private IEnumerator SparkFrame () {
		int i = 2;

		while (i < sparkSprite.Length) {
			sparkRend.sprite = sparkSprite[i];
			yield return new WaitForSeconds(sparkFrameSpeed);
			i++;
		}

		sparkRend.sprite = null;
	}

	private IEnumerator SparkSize () {
		// Stops once SparkFrame sets the sprite to null.
		while (sparkRend.sprite != null) {
			spark.localScale = spark.localScale + Vector3.one * sparkExpandSpeed * Time.deltaTime;
			yield return null;
		}
	}
}
