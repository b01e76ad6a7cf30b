using UnityEngine;

/// <summary>
/// A sort header: each click steps none -> one -> two -> none. Other headers under the same parent
/// go back to none, so the next click on them starts again at one.
/// </summary>
public abstract class TriplyButton : MonoBehaviour
{
	private int state;
	private tk2dUIItem component;

	void OnEnable ()
	{
		component = GetComponent<tk2dUIItem> ();
		if (component != null) {
			component.OnClick += Click;
		}
	}

	void OnDisable ()
	{
		if (component != null) {
			component.OnClick -= Click;
		}
	}

	public void Click ()
	{
		state = (state + 1) % 3;
		if (transform.parent != null) {
			foreach (TriplyButton other in transform.parent.GetComponentsInChildren<TriplyButton> ()) {
				if (other != this) {
					other.state = 0;
				}
			}
		}
		if (state == 0) {
			SetNoneState ();
		} else if (state == 1) {
			SetOneState ();
		} else {
			SetTwoState ();
		}
	}

	protected abstract void SetNoneState ();

	protected abstract void SetOneState ();

	protected abstract void SetTwoState ();
}
