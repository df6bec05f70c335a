/*
 * Runs a level's bus stops in order. Start marks the even-indexed stops as up stops, hides them
 * all and shows the first. OpenNext reveals one more stop per call, stopping at the last, and
 * IsFinished checks whether any stop is still vailed.
 */
using UnityEngine;
using System.Collections.Generic;
public class LevelController : MonoBehaviour {
    int index = 0;
    public List<BusStop> busStopList=new List<BusStop>();
    
    void Start()
    {
        for (int i = 0; i < busStopList.Count; i++)
        {
            if (busStopList[i] == null)
                continue;
            busStopList[i].isUpBusStop =i%2 ==0;
            busStopList[i].control.isUp = i % 2 == 0;
            busStopList[i].gameObject.SetActive(false);
        }
        // busStopList needs at least one entry, because index 0 is read here unconditionally.
        if (busStopList[0] != null)
            busStopList[0].Show();
    }
    public void OpenNext()
    {
        if(index>=busStopList.Count-1)
            return;
        index++;
        busStopList[index].Show();
    }
    
    public bool IsFinished()
    {
        // A null entry ends the scan as finished; a vailed stop found before it makes the result
        // false.
        foreach (var item in busStopList)
        {
            if (item == null)
                return true;
            if(item!=null && item.vailed)
            {
                return false;
            }
        }
        return true;
    }
}
