/*
 * Plain data holder that pairs a chosen world index with a train index.
 */
using UnityEngine;

public class LevelSelect {

	public int world;
	public int train;

}
