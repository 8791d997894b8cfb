/*
 * Shows a hint through HintsManager. It fires either timeshow seconds after Start when autoStart
 * is set, or on the player's first entry into the trigger. On entry it clears entrando, disables
 * itself and deactivates its object. Help number 0 is delayed by timeshow; other hints show at
 * once.
 */
using UnityEngine;

public class HintTrigger : MonoBehaviour {
	
	public bool entrando;
	public int helpNumber;
    public int imageNumber;
    public bool autoStart;

    public float timeshow = 1.5f;
	
	void Start()
    {
        if (autoStart)
        {
            Invoke("StartDelegate", timeshow);
        }
	}

    void StartDelegate()
    {
        HintsManager.Instance.Show(this.helpNumber, this.imageNumber);    
    }
	
	void OnTriggerEnter (Collider col)
	{
		// With autoStart set, entry is ignored, because the hint is already scheduled from Start.
		if(col.tag == "Player" && entrando && enabled && !autoStart)
		{
			entrando = false;
			
			if(helpNumber == 0)
            {
                Invoke("firstHelp", timeshow);
            }
            else
            {
                HintsManager.Instance.Show(this.helpNumber, this.imageNumber);
            }
			
			enabled = false;
			
			gameObject.SetActive(false);
		}
	}
	
	void restart()
	{
		enabled = true;
	}
	
	void firstHelp(){
		HintsManager.Instance.Show(this.helpNumber, this.imageNumber);
	}
}
