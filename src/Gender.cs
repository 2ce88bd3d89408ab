/*
 * Declares two gender values, Female and Male, numbered 0 and 1.
 */
using UnityEngine;

public enum Gender
{
	Female, Male
}
