using System;
using UnityEngine;

public class BusStop : MonoBehaviour
{
    [HideInInspector]
    public PeopleController control;
    /// <summary>
    /// Holds a single pending callback, so starting a new boarding or alighting before the last one
    /// finishes replaces the earlier callback and it never runs.
    /// </summary>
    Action callback;
    public Transform target;

    [HideInInspector]
    public bool vailed = true;

    public bool isUpBusStop = true;
    void Awake()
    {
        target = transform;
        control = transform.GetComponentInChildren<PeopleController>();
    }


    public PeopleController PeopleUp(Transform target, Action callback,PeopleController p)
    {
        
        this.callback = callback;
        p.isUp = true;
        p.Move(target, OnFinished);
        return p;
    }

    public void PeoPleDown(Transform target, Action callback, PeopleController p)
    {       
        this.callback = callback;
        p.isUp = false;
        p.Move(target,OnFinished);
    }



    /// <summary>
    /// Runs the stored callback at most once, then clears it; the flag from the walk is ignored.
    /// </summary>
    void OnFinished(int flag)
    {
        if (callback != null)
        {
            callback();
            callback = null;
        }
    }


    /// <summary>
    /// The Player's vehicle at this open stop: a pick-up sends its passenger to the bus door, a
    /// drop-off sends the rider at the door to the stop; once the walk ends the stop is served and
    /// the level opens the next one.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player" || !vailed)
            return;
        Transform door = null;
        foreach (Transform t in other.transform)
        {
            if (t.tag == "door")
                door = t;
        }
        Action served = () => { vailed = false; transform.parent.GetComponent<LevelController>().OpenNext(); };
        if (isUpBusStop)
            PeopleUp(door, served, control);
        else
            PeoPleDown(target, served, door.GetComponentInChildren<PeopleController>(true));
    }

    public void Show()
    {
        // People are shown only at stops where passengers board.
        control.gameObject.SetActive(isUpBusStop);
        gameObject.SetActive(true);
    }
}
