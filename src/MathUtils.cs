/*
 * Integer index wrappers: mod keeps results in 0..n-1 for positive n, loopingMod reflects (n=3
 * gives 0,1,2,2,1,0), and clampMod clamps to 0..n-1.
 */
using UnityEngine;

public class MathUtils {

	public static int mod(int a, int n) {
		int x = a % n;
		return (x >= 0)? x: x + n;
	}
		
	public static int loopingMod(int a, int n) {
		if (a < 0)
			a = a + n * 2;
		int x = a % (n * 2);
		return (x >= n)? n - 1 - (x - n) : x;
	}
    
	public static int clampMod (int a, int n) {
		if (a < 0)
			return 0;
		else if (a >= n)
			return n - 1;
		else
			return a;
	}
		
}
