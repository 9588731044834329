/*
 * Drives the HUD energy bar and radar warning icon. Start caches the child UI parts and sizes the
 * background bar to the maximum. Each Update clamps the shared static energy and sets the fill
 * height to it. While the component is enabled, EnemyRadar's OnRadar event counts how many sources
 * are spotting the player, and a pulse loops on the icon while that count is above zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// HUDEnergy.
/// </summary>
public class HUDEnergy : MonoBehaviour
{
	AudioSource[] audioSource;
	// RectTransforms
	RectTransform energyBack, energyFront, ebTop;
	// W UI Radar
	Image radar;
	const int BASE_ENERGY = 150;
	public static int energy = BASE_ENERGY;
	static int upgradeEnergy;
	/// <summary>
	/// The maximum is base plus upgrade: with an upgrade of 20, it is 150 + 20 = 170 height units.
	/// </summary>
	int MaxEnergy { get { return BASE_ENERGY + upgradeEnergy; } }
	// W Radar stuff
	byte spotted;
	public static int zenny;

	void Start ()
	{
		audioSource = GetComponents<AudioSource > ();
		energyBack = transform.Find ("EnergyBack").GetComponent<RectTransform > ();
		energyFront = transform.Find ("Energy").GetComponent<RectTransform > ();
		ebTop = transform.Find ("BarTop").GetComponent<RectTransform > ();
		radar = transform.Find ("Spotted").GetComponent<Image > ();
		SetBarSize ();
	}

	void OnEnable ()
	{
		EnemyRadar.OnRadar += Spotted;
	}

	void OnDisable ()
	{
		EnemyRadar.OnRadar -= Spotted;
	}

	void Update ()
	{
		energy = Mathf.Clamp (energy, 0, MaxEnergy);
		energyFront.sizeDelta = new Vector2 (energyFront.sizeDelta.x, energy);
	}

	// Funcion para determinar el tamaño de las barras de energia.
	// En base al upgrade del personaje.
	void SetBarSize ()
	{
		energyBack.sizeDelta = new Vector2 (energyBack.sizeDelta.x, MaxEnergy);
		// The top cap follows the bar's height: with no upgrade it sits at 144, and each upgrade
		// point raises it by one.
		ebTop.anchoredPosition = new Vector2 (ebTop.anchoredPosition.x, 144 + upgradeEnergy);
	}

	// Animacion cuando es seleccionado como objetivo (Radar).
	void Spotted (bool tf, bool playSound = true)
	{
		if (tf) {
			if (playSound) {
				audioSource [0].Play ();
			}
			// Only the first spot starts the pulse, and later spots just raise the count, so the
			// coroutine is never stacked.
			if (spotted == 0) {
				radar.color = Color.white;
				StartCoroutine (SpotAnimate ());
			}
			spotted++;
		} else {
			if (spotted > 0) {
				spotted--;
			}
			if (spotted == 0) {
				radar.color = Color.clear;
				StopAllCoroutines ();
			}
		}
	}

	// Frame lerping for radar animation
	IEnumerator SpotAnimate ()
	{
		float elapsedTime = 0;
		float sp = 0.5f;
		Color32 colorMid = new Color32 (255, 255, 255, 128);
		while (elapsedTime < sp) {
			elapsedTime += Time.deltaTime;
			radar.color = Color.Lerp (Color.white, colorMid, elapsedTime / sp);
			yield return null;
		}
		elapsedTime = 0;
		while (elapsedTime < sp) {
			elapsedTime += Time.deltaTime;
			radar.color = Color.Lerp (colorMid, Color.white, elapsedTime / sp);
			yield return null;
		}
		// Restarting itself keeps the pulse looping until Spotted calls StopAllCoroutines.
		StartCoroutine (SpotAnimate ());
	}
}
