/*
 * Plays a random footstep clip for either the player or an enemy, choosing the run or walk clip
 * set from that character's running flag.
 */
using UnityEngine;

public class Steps : MonoBehaviour {

    private AudioSource audioSource;
    public PlayerScript p;
    public EnemyScript e;

	void Start () {
        audioSource = GetComponent<AudioSource>();
	}

    public void Step(){

        // When p is unassigned, the enemy reference e is used instead, so one of the two must be
        // set.
        if(p){
            if(p.running){
                audioSource.PlayOneShot(GameController.gc.footStepsRun[Random.Range(0, GameController.gc.footStepsRun.Length)]);
            } else {
                audioSource.PlayOneShot(GameController.gc.footStepsWalk[Random.Range(0, GameController.gc.footStepsWalk.Length)]);
            }
        } else {
            if (e.running) {
                audioSource.PlayOneShot(GameController.gc.footStepsRun[Random.Range(0, GameController.gc.footStepsRun.Length)]);
            } else {
                audioSource.PlayOneShot(GameController.gc.footStepsWalk[Random.Range(0, GameController.gc.footStepsWalk.Length)]);
            }
        }
    }
}
