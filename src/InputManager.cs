/*
 * Raises clickEvent on every frame the primary mouse button goes down. Listeners added before
 * Awake find clickEvent null.
 */
using UnityEngine;
using UnityEngine.Events;

public class InputManager :MonoBehaviour
{
	public static InputManager instance;

	[System.NonSerialized]
	public UnityEvent clickEvent;

	void Awake()
	{
		instance = this;
		clickEvent = new UnityEvent();
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			clickEvent.Invoke();
		}
	}
}
