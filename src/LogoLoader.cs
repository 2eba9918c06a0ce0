/*
 * Fills a UI image over loadingDuration seconds, then loads the scene named by Scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LogoLoader : MonoBehaviour
{

    public float loadingDuration;
    public Image loadingBarFill;
    public string Scene;

    void Awake()
    {
        // With timeScale at zero, Time.deltaTime stays zero and the bar would never fill.
        if (Time.timeScale == 0)
            Time.timeScale = 1;
    }
    
 // Use this for initialization
 void Start () {
        
        loadingBarFill.fillAmount = 0f;
        
	}
	
	// Update is called once per frame
	void Update () {
		if(loadingBarFill.fillAmount <= 1)
        {
            // With loadingDuration 2, each second adds 0.5 to the fill.
            loadingBarFill.fillAmount += 1 / loadingDuration * Time.deltaTime;
        }
        

        if (loadingBarFill.fillAmount == 1){
            SceneManager.LoadScene(Scene);
        }
	}
}
