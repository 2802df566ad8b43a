/*
 * Forwards the down, up and click events of the tk2dUIItem on the same GameObject to
 * inspector-assigned UnityEvents, but only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomizerAction : MonoBehaviour 
{
	[SerializeField]
	private UnityEvent onDown;

	[SerializeField]
	private UnityEvent onUp;

	[SerializeField]
	private UnityEvent onClick;

	private tk2dUIItem item;

	private void Awake()
	{
		item = GetComponent<tk2dUIItem>();
	}

	private void OnEnable()
	{
		item.OnDown += onDown.Invoke;
		item.OnUp += onUp.Invoke;
		item.OnClick += onClick.Invoke;
	}

	private void OnDisable()
	{
		// Removal matches because a method-group delegate on the same UnityEvent instance compares
		// equal to the one added in OnEnable.
		item.OnDown -= onDown.Invoke;
		item.OnUp -= onUp.Invoke;
		item.OnClick -= onClick.Invoke;
	}
}
