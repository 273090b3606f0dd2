/*
 * Animates one pooled ecto particle. Init shows it at a position, grows it from zero scale and
 * pushes its rigidbody with a random impulse in the XY plane. After a random wait it flies to the
 * manager's VFXTarget while shrinking, then reports one unit of income and returns itself to the
 * manager's pool. Meanwhile Update turns it about Z to face its motion.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Rigidbody))]
public class EctoVFXBehaviour : MonoBehaviour
{
	public float waitTime = 1f;
	public float randomForceMin = 1f;
	public float randomForceMax = 2f;
	
	private Rigidbody rigidbody;
	
	private Vector3 oldPos = Vector3.zero;

	private void Awake()
	{
		rigidbody = GetComponent<Rigidbody>();
	}

	public void Reset() { }

	void Update()
	{
		var step = transform.position - oldPos;
		// A zero normalized step means it has not moved since the last frame, so rotation and
		// oldPos stay as they are.
		if (step.normalized == Vector3.zero)
		{
			return;
		}

		// The point lies one unit behind the motion, so the angle is the heading; moving +x gives
		// atan2(0, 1) = 0°.
		LookAt(transform.position - step.normalized);
		oldPos = transform.position;
	}

	public async void Init(Vector3 position, EctoVFXManager ectoVFXManager)
	{
		gameObject.SetActive(true);
		transform.rotation = Quaternion.identity;
		gameObject.transform.localScale = Vector3.zero;
		gameObject.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutExpo);
		transform.position = position;
		
		rigidbody.isKinematic = false;
		// Each direction part lies in [-1, 1], so the impulse reaches about 1.41 times the sampled
		// force on a diagonal.
		rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * Random.Range(randomForceMin, randomForceMax),
			ForceMode.Impulse);
		oldPos = transform.position;
		await new WaitForSeconds(waitTime + Random.Range(0f, 2f));

		// Check if object has been destroyed
		if (this == null)
		{
			return;
		}
		
		// The tween starts from wherever physics left the particle.
		var startPosition = transform.position;

		DOTween.To(
			setter: (x) =>
			{
				transform.position = Vector3.Lerp(startPosition, ectoVFXManager.VFXTarget, x);
				transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.1f, 0.1f, 0.1f), x);
			},
			startValue: 0,
			endValue: 1,
			duration: 1.25f
		).SetEase(Ease.InOutQuad).OnComplete(() =>
		{
			ectoVFXManager.uiTarget.NotifyEctoIncome(1);
			// Init resets scale and rotation when the pool hands this object out again.
			ectoVFXManager.objectPool.Release(gameObject);
		});
	}

	protected void LookAt(Vector2 point)
	{
		float angle = AngleBetweenPoints(transform.position, point);
		Quaternion rotation = Quaternion.Euler(new Vector3(0, 0, angle));
		// Slerping by deltaTime times 5 eases towards the heading instead of snapping to it.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 5);
	}
	
	private float AngleBetweenPoints(Vector2 a, Vector2 b)
	{
		return Mathf.Atan2(a.y - b.y, a.x - b.x) * Mathf.Rad2Deg;
	}
}
