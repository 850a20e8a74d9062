using UnityEngine;

namespace Welcome
{
	// Placed in the first scene ("Welcome"): starts the game when the scene starts.
	public class WelcomeScene : MonoBehaviour
	{
		void Start()
		{
			InitWelcome.Boot();
		}
	}
}
