using UnityEngine;

/// <summary>
/// Manages the boggies under the carts so they animate
/// according to train state.
///
/// Also the boggies are partly hidden behind walls, this adjusts their drawing order
/// according to packet state.
/// </summary>
public class BoggieRendering : MonoBehaviour
{
    void Start()
    {
        anim=GetComponent<Animator>();
        l=GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();

        // When not assigned, the player is the "Player"-tagged object whose Movement has the same
        // front flag.
        if (player==null)
        {
            var players=GameObject.FindGameObjectsWithTag("Player");
            foreach(var p in players)
            {
                if (p.GetComponent<Movement>().front==front)
                {
                    player=p;
                    break;
                }
            }
        }

        if (train==null)
        {
            train=GameObject.FindGameObjectWithTag("Train");
        }

        // move to the right position on connection
        var joints=train.GetComponents<HingeJoint2D>();
        // Aligns x with the anchor of the train's hinge joint connected to this player's body. A
        // matching joint is required.
        HingeJoint2D joint=null;
        foreach(var j in joints)
        {
            if (j.connectedBody==player.GetComponent<Rigidbody2D>())
            {
                joint=j;
                break;
            }
        }

        transform.localPosition=new Vector3(joint.anchor.x,0,transform.localPosition.z);
    }

    void Update()
    {
        if (l.GetState()==Logic.GameState.Playing)
        {
            // State comes from the static Control values, front or back by flag, and drives both
            // animators.
            int state=front? Control.frontState : Control.backState;

            anim.SetInteger("state",state);
            otherAnimator.SetInteger("state",state);
        }
        else if (l.GetState()==Logic.GameState.Lost) // disappear when fail
        {
            // On loss, this boggie resets to state 0 and the other animator is flagged empty.
            anim.SetInteger("state",0);
            otherAnimator.SetBool("empty",true);
        }
            
    }

    /// <summary>
    /// Rotation is copied in LateUpdate so it follows the player after that frame's movement.
    /// </summary>
    void LateUpdate()
    {
        transform.rotation=player.transform.rotation;
    }

    public bool front;
    private Animator anim;
    public Animator otherAnimator;
    private Logic l;
    public GameObject player;
    public GameObject train;
}
