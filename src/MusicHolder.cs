/*
 * Holds an AudioSource; the intro scene gives it the camera's music source.
 */
using UnityEngine;

public class MusicHolder : MonoBehaviour {

	public AudioSource music;
}
