/*
 * Reacts when this object enters a trigger tagged final. It hides that trigger, shows a failed
 * object for selected levels 4 to 7, and makes this object's rigidbody kinematic 1.5 seconds
 * later.
 */
using UnityEngine;

public class checkReachPoint : MonoBehaviour
{

    public GameObject levelFailed;
    int level;

    public GameObject[] final;

    public GameObject[] failed;
    // Start is called before the first frame update
    void Start()
    {
        // Read once in Start, so a later change to the saved level is not seen.
        level = PlayerPrefs.GetInt("Level Selected");
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("final"))
        {


            other.gameObject.SetActive(false);

            // Levels 4 to 7 map to failed[0] through failed[3]; any other level shows nothing.
            if (level == 4)
            {
                failed[0].SetActive(true);
            }
            else if (level == 5)
            {
                failed[1].SetActive(true);
            }
            else if (level == 6)
            {
                failed[2].SetActive(true);
            }
            else if (level == 7)
            {
                failed[3].SetActive(true);
            }

            // Invoke finds the method by its name, so stopCar must keep this exact name.
            Invoke("stopCar", 1.5f);
        }
    }

    void stopCar()
    {
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
    }

}
