using UnityEngine;

public class HomeButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Uses the first tk2dSprite on this object or a child; id 1 is set directly, not by name.
    /// </summary>
    public void Lock()
    {
        tk2dSprite sprite = gameObject.GetComponentInChildren<tk2dSprite>();

        sprite.spriteId = 1;

    }

    public void HomeButtonTouch(LevelInfo lI)
    {
        Debug.Log("touched!!!");
        Radical.ActivateChildren(lI);
    }



}
