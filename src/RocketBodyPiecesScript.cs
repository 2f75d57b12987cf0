/*
 * Exposes six rocket body piece objects and a centre-of-explosion object as public fields, with no
 * behaviour of its own.
 */
using UnityEngine;

public class RocketBodyPiecesScript : MonoBehaviour
{
    public GameObject rocketBodyPiece1;
    public GameObject rocketBodyPiece2;
    public GameObject rocketBodyPiece3;
    public GameObject rocketBodyPiece4;
    public GameObject rocketBodyPiece5;
    public GameObject rocketBodyPiece6;
    public GameObject centerOfExplosion;
}
