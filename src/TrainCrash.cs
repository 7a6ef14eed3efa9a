/*
 * Runs the crash sequence from trigger contacts. A "Control" collider calls Break, which sets the
 * two boggie animators, switches the audio to the noise clip and records the current max speed.
 * Update then brings the max speed down to zero over crashTime. A "Finish" collider calls Die,
 * which frees the train, kills both movements, activates the good train and tells the main camera
 * to show the background. The broken and dead flags make repeated contacts do nothing.
 */
using UnityEngine;

/// <summary>
/// Handles good train showing up and
/// bad train going to stop and come down the track
/// </summary>
public class TrainCrash : MonoBehaviour
{
    void Start()
    {
        l=GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
    }

    void Update()
    {
        if (broken)
        {
            time+=Time.deltaTime;
            // Linear ramp to zero: starting at 11, the max speed is 5.5 at 2.75 s and 0 from 5.5 s
            // on.
            trainMaxSpeed.maxSpeed=Mathf.Lerp(originalSpeed,0,Mathf.Min(1,time/crashTime));

            // The time keeps growing past crashTime, so Stop is called again every later frame.
            if (time>=crashTime)
            {
                GetComponent<AudioSource>().Stop();
            }
        }
    }

    public void Break()
    {
        if (!broken)
        {
            boogies[0].SetInteger("state",-1);
            boogies[1].SetInteger("state",1);
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().clip=noiseClip;
            GetComponent<AudioSource>().Play();
            // Saved before broken is set, so the ramp starts from the speed at the moment of
            // breaking.
            originalSpeed=trainMaxSpeed.maxSpeed;
            broken=true;
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag=="Control")
            Break();
        else if (col.tag=="Finish")
            Die();
    }

    void Die()
    {
        if (!dead)
        {
            trainMaxSpeed.Disjoint();

            GetComponent<AudioSource>().Stop();
            boogies[0].SetInteger("state",0);
            boogies[1].SetInteger("state",0);

            // This check keeps an explosion that is already sounding from being restarted.
            if (!l.explosionAudio.isPlaying)
                l.explosionAudio.Play();

            movements[0].Die(false);
            movements[1].Die(false);

            goodMovements[0].gameObject.SetActive(true);
            goodMovements[1].gameObject.SetActive(true);
            goodTrain.gameObject.SetActive(true);
            goodTrain.Init();

            dead=true;

            Camera.main.SendMessage("ShowBackground");
        }
    }

    public Animator[] boogies;
    public Movement[] movements;
    public TrainMaxSpeed trainMaxSpeed;
    public AudioClip noiseClip;
    public GoodTrain goodTrain;
    public Movement[] goodMovements;
    private Logic l;

    private float originalSpeed;
    private float time;
    private const float crashTime=5.5f;
    private bool broken=false;
    private bool dead=false;
}
