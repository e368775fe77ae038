// Stand-ins for the two character-control scripts of P1 and P2: death only switches them off and on.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson {
	public class ThirdPersonUserControl : MonoBehaviour { }
	public class ThirdPersonUserControl1 : MonoBehaviour { }
}
