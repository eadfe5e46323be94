/*
 * Holds UI layout values as a ScriptableObject asset created from the Config/UI menu. These are
 * the screen size, margins and off-screen bounds, the tutorial and level-text wait times, and the
 * ship's vertical position.
 */
using UnityEngine;

namespace Game
{
	[CreateAssetMenu(fileName = "Config", menuName = "Config/UI", order = 2)]
	public class ConfigUI : ScriptableObject
	{
		[Header("Screen")]

			public float screenWidth;
			public float screenHeight;
			public float screenMargin;
			public float screenPadding;
			public float screenOutsideMinX;
			public float screenOutsideMaxX;
			public float screenOutsideMinY;
			public float screenOutsideMaxY;

		[Header("Tutorial")]

			public float waitTutorialTime;
			public float waitLevelTextTime;

		[Header("Ship")]

			public float shipPositionY;
	}
}
