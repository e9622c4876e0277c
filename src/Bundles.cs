/*
 * Forwards one Init to each of two bundle_item slots, the starter bundle and the rotating bundle,
 * each with its own ID and end time.
 */
using Core;
using MMO.Client.Unity.Operations;
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class Bundles : MonoBehaviour
{
    public bundle_item starterBundle;
    public bundle_item rotateBundle;

    void Start()
    {

    }

    public void Init(int starterID, DateTime starterEndTime, int rotateID, DateTime rotateEndTime)
    {
        starterBundle.Init(starterID, starterEndTime);
        rotateBundle.Init(rotateID, rotateEndTime);        
    }
}
