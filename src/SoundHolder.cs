using UnityEngine;

/// <summary>
/// Sounds of trains are placed in sound holders,
/// This class sets appropriate sound for the assigned train.
/// It also gets a message when train has been lost
/// </summary>
public class SoundHolder : MonoBehaviour
{
    public AudioClip music100,music100Lose,
    music120,music120Lose,
    music140,music140Lose,
    music160;

    /// <summary>
    /// Registers this holder's AudioSource on Logic, so Lose and other scripts use the same source.
    /// </summary>
    void Start()
    {
        l=GameObject.FindGameObjectWithTag("Logic").GetComponent<Logic>();
        l.cameraAudio=GetComponent<AudioSource>();
        
        switch (l.GetMode())
        {
            case 0: l.cameraAudio.clip=music100; break;
            case 1: l.cameraAudio.clip=music120; break;
            // The hardest mode gets its own track only after the game is won and world 3 is
            // selected. Otherwise it uses the 140 track.
            case 2: l.cameraAudio.clip=l.gameWon
                                    && l.world==3 ? // beat the hardest track:
                                        music160: music140; break;
        }

        l.cameraAudio.Play();
    }

    /// <summary>
    /// Train has been lost. Stop all sounds and play
    /// a longer sound to indicate loss.
    /// </summary>
    public void Lose()
    {
        // Stopping first keeps the loss sound from layering over the music. Mode 2 always uses the
        // 140 loss clip, even when the 160 track was playing.
        l.cameraAudio.Stop();

        switch (l.GetMode())
        {
            case 0: l.cameraAudio.PlayOneShot(music100Lose); break;
            case 1: l.cameraAudio.PlayOneShot(music120Lose); break;
            case 2: l.cameraAudio.PlayOneShot(music140Lose); break;
        }
    }

    Logic l;
}
