/*
 * Adds no members, so it behaves exactly as InteractiveElement.
 */
using RenneVan;
using UnityEngine;

public class Powerup_Speed : InteractiveElement {

}
