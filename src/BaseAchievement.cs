/*
 * Base of the achievement prefabs (Resources/Animations/Prefabs/Achievements/AC1..AC4) that the
 * achievement popup shows.
 */
using UnityEngine;

public class BaseAchievement : MonoBehaviour
{
}
