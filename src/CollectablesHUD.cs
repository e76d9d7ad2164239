/*
 * Counts collected points toward a fill wheel and plays a random pickup sound for each one. Once
 * collection has paused for the cooldown, it may also play a rare random yum sound. Reaching
 * pointsToCompleteWheel starts the roulette sequence, which fills the wheel, hands off to
 * RouletteTicker and resets the count about four seconds later. LerpWheelFill animates the wheel
 * toward the current fraction on request.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CollectablesHUD : MonoBehaviour
{
	public Image wheelFillImage;
	public RouletteTicker rouletteTicker;
	public RandomAudioSource yumAudioSource;
	public RandomAudioSource doritoAudioSource;

	public int pointsToCompleteWheel = 100;
	public float yumSFXCooldown = 3f;

	private Animator _animator;
	private int _currentPoints;
	private bool _activatedRoulette;
	/// <summary>
	/// A 1-in-100 roll: Random.Range with int bounds excludes the upper bound, so it yields 0 to 99
	/// and only 0 plays the sound.
	/// </summary>
	private int _chanceOfYumOneInHowMany = 100;
	private float _yumSFXCooldown;
	private bool _yumSFXWillActivate;

	void Start()
	{
		_animator = GetComponent<Animator>();

		_currentPoints = 0;
		wheelFillImage.fillAmount = 0f;

		foreach (Animator animator in GetComponentsInChildren<Animator>())
		{
			animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		}
	}

	void Update()
	{
		// Counts down with scaled time, unlike the unscaled child animators.
		_yumSFXCooldown -= Time.deltaTime;

		// Each pickup resets the cooldown, so the roll happens once, yumSFXCooldown seconds after
		// the last pickup.
		if (_yumSFXCooldown <= 0f && _yumSFXWillActivate)
		{
			_yumSFXWillActivate = false;
			_yumSFXCooldown = yumSFXCooldown;
			if (Random.Range(0, _chanceOfYumOneInHowMany) == 0)
			{
				yumAudioSource.PlayRandom();
			}
		}
	}

	public void CollectPoints()
	{
		doritoAudioSource.PlayRandom();

		_yumSFXCooldown = yumSFXCooldown;
		_yumSFXWillActivate = true;

		_currentPoints++;

		// While the roulette runs, further pickups still raise the count but only trigger the
		// collect animation, and they are discarded when the sequence resets the count to 0.
		if (_currentPoints >= pointsToCompleteWheel && !_activatedRoulette)
		{
			StartCoroutine(ActivateRoulette());
		}
		else
		{
			_animator.SetTrigger("CollectPoints");
		}
	}

	IEnumerator ActivateRoulette()
	{
		_activatedRoulette = true;

		// Fills the wheel toward 1 over about 0.2 seconds of scaled time.
		for (float t = 0; t <= 1; t += Time.deltaTime / 0.2f)
		{
			wheelFillImage.fillAmount = Mathf.Lerp(wheelFillImage.fillAmount, 1f, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}

		_animator.SetBool("OnRoulette",true);

		yield return new WaitForSeconds(2f);

		rouletteTicker.ActivateRoulette(RouletteStoppedCallback);

		yield return new WaitForSeconds(2f);

		_currentPoints = 0;
		wheelFillImage.fillAmount = 0f;
		_activatedRoulette = false;
	}

	private void RouletteStoppedCallback()
	{
		_animator.SetBool("OnRoulette", false);
	}

	public void LerpWheelFill()
	{
		StartCoroutine(C_LerpWheelFill());
	}

	IEnumerator C_LerpWheelFill()
	{
		float fillDuration = 0.2f;

		float currentFill = wheelFillImage.fillAmount;
		// The cast avoids integer division; for example 25 of 100 points gives a target of 0.25.
		float targetFill = (float)_currentPoints / pointsToCompleteWheel;

		for (float t = 0; t <= 1; t += (Time.deltaTime / fillDuration))
		{
			wheelFillImage.fillAmount = Mathf.Lerp(currentFill, targetFill, Mathf.SmoothStep(0f, 1f, t));
			yield return null;
		}

		wheelFillImage.fillAmount = targetFill;
	}
}
