using UnityEngine;

public class BallCamera : MonoBehaviour
{
    public Transform lookTarget;
    public float maxRotX;

    private Vector3 startEuler;
    private Vector3 targetEuler;
    public float rotDampTime = 0.2f;

    private void Awake()
    {
        startEuler = transform.eulerAngles;
        if (startEuler.x > 180) startEuler.x -= 360;
        targetEuler = startEuler;
    }

	private void Update()
	{
		//for some reason LookAt behaves differently in Start and Update,
		//so just to be sure it behaves as indended, this is a workaround 
	    var euler = transform.eulerAngles;
	    transform.LookAt(lookTarget);
	    targetEuler = transform.eulerAngles;
	    if (targetEuler.x > 180) targetEuler.x -= 360;
	    transform.eulerAngles = euler;

        var dt = rotDampTime;

        //mesh has a strange orientation, so we have to manage camera rotation slightly diffently (so that, when turning to far right or left, the camera doesn't go upside down)
        if (startEuler.x < 0 && targetEuler.x > 0)
        {
            var i = -(targetEuler.x - startEuler.x) / maxRotX;

            dt -= EasingFunction.EaseOutExpo(0, 1, i) * rotDampTime;
        }

        var targetRot = Quaternion.Euler(targetEuler);

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, dt * Time.deltaTime);
	}

    public void SwitchTarget(Transform target)
    {
        lookTarget = target;
    }
}
