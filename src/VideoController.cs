/*
 * Declares an empty component deriving from Singleton<VideoController>; it adds no members of its
 * own.
 */
using UnityEngine;
using RenneVan;

public class VideoController : Singleton<VideoController>
{

}
