/*
 * Holds the inspector data for each play style: an icon and translated description for the
 * tutorial, standard, laser, one-dimension, patient and infinite styles. It also holds the
 * experience level that unlocks each of the last four, plus extra tuning for laser ammo and
 * one-dimension patterns.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class StyleConfig
	{
		[Header("Tutorial")]
			public Sprite tutorial_icon;
			public TextTranslation tutorial_description;

		[Header("Standard")]
			public Sprite standard_icon;
			public TextTranslation standard_description;

		[Header("Laser")]
			public Sprite laser_icon;
			public TextTranslation laser_description;
			public float laser_AmmoNeeded;
			public int laser_expLevelNeeded;

		[Header("OneDimension")]
			public Sprite oneDimension_icon;
			public TextTranslation oneDimension_description;
			public float oneDimension_extraMainPatterns;
			public int oneDimension_expLevelNeeded;

		[Header("Patient")]
			public Sprite patient_icon;
			public TextTranslation patient_description;
			public int patient_expLevelNeeded;

		[Header("Infinite")]
			public Sprite infinite_icon;
			public TextTranslation infinite_description;
			public int infinite_expLevelNeeded;
	}
}
