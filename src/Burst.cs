/*
 * Plays a start animation that switches to an end animation after five seconds, with helpers that
 * show or hide both side burst objects together.
 */
using UnityEngine;

public class Burst : MonoBehaviour {

    public GameObject BurstL;
    public GameObject BurstR;

    public void StartBurst()
    {
        animation.Play("BurstStart");
        Invoke("EndBurst", 5f);
    }

    private void EndBurst()
    {
        animation.Play("BurstEnd");
    }
    
    private void ShowBursts()
    {
        BurstL.SetActive(true);
        BurstR.SetActive(true);
    }

    private void HideBursts()
    {
        BurstL.SetActive(false);
        BurstR.SetActive(false);
    }

}
