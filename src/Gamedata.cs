/*
 * Spawns the friends and enemies from inspector arrays and holds their shared state and tuning
 * values, which each friend and enemy reads through GetComponentInParent. Every fixed step it
 * lowers recruited friends' affinity; every frame it handles the game-over screen and the pause
 * toggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Gamedata : MonoBehaviour
{
    /*friend data*/
    public int friendNumber = 1;
    public float[] friendAffinity;
    public Vector2[] friendsPos;
    public int[] friendsType;
    public GameObject[] friendsPrefab;
    public int[] friendsStates;
    public GameObject[] friends;

    //AIFriend variables
    public float minRay = 5.0f;
    public float maxRay = 15.0f;
    public float repelForce = 10f;
    public float moveProba = 0.005f;
    public float moveForce = 200f;
    public float moveTorque = 1f;
    public float affinityDecay = 0.05f;
    public float recruitRange = 3.0f;
    public float repulsiveForce = 1f;
    public float increment = 0.13f;
    public float loveRange = 5f;

    /*enemies data*/
    public int enemiesNumber = 1;
    public Vector2[] enemiesPos;
    public int[] enemiesType;
    public GameObject[] enemiesPrefab;
    public int[] enemiesStates;
    public GameObject[] enemies;

    /*Gameover*/
    public bool GameOver = false;
    public GameObject GOscreen;
    
    /*mise eb pause*/
    public bool pause;
    public GameObject pauseScreen;

    // Start is called before the first frame update
    void Start()
    {
        // These arrays are rebuilt at start, so every friend begins unrecruited with affinity 0;
        // friendsType and friendsPos must hold at least friendNumber entries.
        friendAffinity = new float[friendNumber];
        friendsStates = new int[friendNumber];
        friends = new GameObject[friendNumber];
        for (int i = 0 ; i < friendNumber ; i++)
        {
            // friendsType[i] picks the prefab; parenting to this object lets the spawned friend
            // find Gamedata on its parent.
            GameObject friend = Instantiate(friendsPrefab[friendsType[i]],friendsPos[i],Quaternion.identity, transform);
            friend.GetComponent<AIFriend>().Findex = i;
            friends[i] = friend;

        }

        enemiesStates = new int[enemiesNumber];
        enemies = new GameObject[enemiesNumber];
        for (int i = 0 ; i < enemiesNumber; i ++)
        {
            GameObject enemy = Instantiate(enemiesPrefab[enemiesType[i]],enemiesPos[i],Quaternion.identity, transform);
            enemy.GetComponent<Ennemy_Movement>().Eindex = i;
            enemies[i] = enemy;

        }
    }

    void FixedUpdate()
    {
        for (int i = 0 ; i < friendNumber ; i++)
        {
            if (friendsStates[i] == 1 && friendAffinity[i] > 0)
            {
                // Decay can overshoot below zero, e.g. 0.03 - 0.05 = -0.02, and a friend treats
                // any value at or below 0 as death.
                friendAffinity[i] -= affinityDecay;
            }
        }
    }
    void Update()
    {
        if (GameOver)
        {
            GOscreen.SetActive(true);
            if (Input.anyKeyDown)
            {
                // Reloading the scene restarts the level from its scene state.
                SceneManager.LoadScene("main");
                GOscreen.SetActive(false);
            }
        }

        if (Input.GetButtonDown("Cancel") && !GameOver){
            pause = !pause;
            pauseScreen.SetActive(pause);

        }
        if (pause == true)
        {
            // timeScale 0 stops FixedUpdate and Time.time, freezing forces, affinity decay and
            // fades until Cancel is pressed again.
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    
}
