/*
 * Each frame, rotates this object from the first touch's drag: horizontal motion turns it around Y
 * and vertical motion turns it around X, scaled by sensitivity and frame time.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class TouchLook : MonoBehaviour
{
	public bool invertX;
	public bool invertY;

	public float sensitivityX = 5f;
	public float sensitivityY = 5f;

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.touches.Length > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Moved)
			{
				Vector2 _delta = Input.touches[0].deltaPosition;

				float _rotationY = _delta.x * sensitivityX * Time.deltaTime;
				// Without inversion the sign flips: a delta.x of 10 with sensitivity 5 and
				// deltaTime 0.02 gives 1 degree, applied as -1.
				_rotationY = (invertX) ? _rotationY : _rotationY * -1;

				float _rotationX = _delta.y * sensitivityY * Time.deltaTime;
				_rotationX = (invertY) ? _rotationX : _rotationX * -1;

				transform.localEulerAngles = transform.localEulerAngles + new Vector3(_rotationX, _rotationY, 0);
			}
		}
	}
}
