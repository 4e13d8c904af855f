/*
 * Declares an empty DataHelper class; it has no members to use.
 */
using UnityEngine;
using StaticData;

public class DataHelper 
{
}
