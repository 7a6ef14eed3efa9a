/*
 * Moves the camera right after the rightmost active train ahead of it, fades the background sprite
 * once ShowBackground has been called, and reloads scene 2 on any mouse click. Start reads
 * Logic.gameWon once: after a win, the assigned train's max speed is set to 12 and the won clip
 * plays. Update uses pos and wantedPos as scratch and target positions, recomputing them every
 * frame from the camera's own position.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraTrailer : MonoBehaviour
{
	private Vector3 pos;
	public Transform[] trains;
	private Vector3 wantedPos;

    public SpriteRenderer backgroundSprite;

    public TrainMaxSpeed train;

    public AudioSource source;
    public AudioClip beatenClip;

    private bool transition=false;
    private float time;

    void Start()
    {
	    pos=transform.position;
	    wantedPos=pos;

        // Once the game is won, the train's max speed becomes 12 and the won clip plays.
        Logic l=GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
        if (l.gameWon)
        {
            train.maxSpeed=12;
            source.clip=beatenClip;
            source.Play();
        }
    }

	void Update ()
	{
        // move camera to follow trains
	    pos=transform.position;
			
		// pos.x is raised to each accepted target, so a later train only wins if it is further
		// right; the target's x is capped at 61 and z keeps the camera's depth.
		for (int i=0;i<trains.Length;i++)
		{
			if (trains[i].gameObject.activeInHierarchy)
			{
				if (pos.x<trains[i].position.x)
				{
					wantedPos=trains[i].position;
                    wantedPos.x=Mathf.Min(61,wantedPos.x);
					wantedPos.z=transform.position.z;
					pos.x=wantedPos.x;
				}
			}

		}
		
	    // After a train is found ahead, pos.x already equals the target, so x jumps there at once
	    // and only y is eased.
	    transform.position=Vector3.Lerp(pos,wantedPos,0.9f*Time.deltaTime);
        
        if (transition)
        {
            time+=Time.deltaTime;
            // fade in background
            backgroundSprite.color=Color.Lerp(Values.background,Values.transparent,Mathf.Min(1.0f,Mathf.Max(0,time-1.5f)/3));
        }

        // restart
        if(Input.GetMouseButtonDown(0))
            SceneManager.LoadScene(2);

	}

    public void ShowBackground()
    {
        transition=true;
    }

    /// <summary>
    /// Blends the squares of each channel and takes the root, so 0 to 1 at t=0.5 gives about 0.707.
    /// </summary>
    Color slerp(Color from, Color to,float t)
    {
        Color c=new Color();

        float tc=1-t;
        c.r=Mathf.Sqrt(from.r*255*from.r*255*tc+to.r*255*to.r*255*t)/255;
        c.g=Mathf.Sqrt(from.g*255*from.g*255*tc+to.g*255*to.g*255*t)/255;
        c.b=Mathf.Sqrt(from.b*255*from.b*255*tc+to.b*255*to.b*255*t)/255;
        c.a=Mathf.Sqrt(from.a*255*from.a*255*tc+to.a*255*to.a*255*t)/255;

        return c;
    }

}
