/*
 * Loads the "main" scene whenever the animator exits the state carrying this behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class swapMain : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SceneManager.LoadScene("main");
    }
}
