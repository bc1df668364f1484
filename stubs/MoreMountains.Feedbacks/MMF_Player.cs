// Plain stand-in for Feel's MMF_Player (MoreMountains.Feedbacks), written for this project.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMF_Player : MonoBehaviour
    {
    }
}
