using UnityEngine;

public class AniScript : MonoBehaviour
{
}
