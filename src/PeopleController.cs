/*
 * Walks a passenger toward a target given to Move and reports arrival through a callback. Update
 * turns the passenger toward the heading captured in Move and steps forward only when nearly
 * aligned. OnTriggerEnter ends the trip at a door trigger when isUp is set (callback 1), or at a
 * busStop_2 trigger when it is not (callback -1). On arrival it parents the passenger to the
 * target and deactivates it.
 */
using UnityEngine;

public class PeopleController : MonoBehaviour {


    Transform target;
    Vector3 dir = new Vector3();

    [HideInInspector]
    public bool isUp;
    
    Animation anim;
    System.Action<int> callBack;
	// Use this for initialization
	void Start () {
        anim = GetComponentInChildren<Animation>();
	}

    public void Move(Transform target, System.Action<int> callback)
    {
        gameObject.SetActive(true);
        callBack = callback;
        this.target = target;
        // dir is taken once here, and turning keeps using it even if the target moves.
        dir = (target.position - transform.position).normalized;
        if (anim)
        {
            anim.Play("walk");
        }
    }
	// Update is called once per frame
	void Update () {
        if (target == null)
            return;
        transform.rotation = Quaternion.LookRotation(Vector3.Lerp(transform.forward, dir, Time.deltaTime * 3));
        // A dot above 0.9 means within about 26 degrees of dir; until then the passenger only
        // turns.
        if (Vector3.Dot(transform.forward, dir) > 0.9f)
        {
            // Movement runs at 3 units per second toward the target's current position.
            transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * 3);
        }
	}

    void OnTriggerEnter(Collider co)
    {
        if (co.tag == "door"&&isUp)
        {
            transform.position = target.position;
            transform.parent=target;
            target = null;
            if (anim)
            {
                anim.Play("idle");
            }
            gameObject.SetActive(false);
            if (callBack != null)
                callBack(1);
        }

        if (co.tag == "busStop_2" && !isUp)
        {
            transform.position = target.position;
            transform.parent = target;
            target = null;
            if (anim)
            {
                anim.Play("idle");
            }
            gameObject.SetActive(false);
            if (callBack != null)
                callBack(-1);
        }
    }

}
