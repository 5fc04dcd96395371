using UnityEngine;

/// <summary>
/// One badge in the badge carousel.
/// </summary>
public class BadgePanel : MonoBehaviour
{
}
