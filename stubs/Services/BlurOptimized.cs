// Stand-in for Unity's Standard Assets image effect BlurOptimized: a camera effect that only keeps its settings
// (nothing is drawn here).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
		public float blurSize = 3.0f;
	}
}
