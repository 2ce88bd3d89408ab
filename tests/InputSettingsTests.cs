using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputSettingsTests : SceneTest
{
	static readonly Color Highlight = new Color(1f, .5f, 0f);
	static readonly string[] Modes = { "Constant", "ConstantInverse", "DragTouchCentered", "DragBikeCentered" };

	static GameObject Object(string name) { return Engine.SceneObjects().First(g => g.name == name); }
	static InputUI Controls { get { return (InputUI)Game.Instance.gameInput; } }

	void AssertHighlighted(string mode)
	{
		foreach (string m in Modes)
			Assert.Equal(m == mode ? Highlight : Color.white, Object(m).GetComponent<Image>().color);
	}

	[Fact]
	public void PanelHighlightsModeAndPickedModeIsSaved()
	{
		Do("tap MenuButton", "tap Input");
		Assert.Contains("Panels: InGameMenu, InputSelection", Show());
		AssertHighlighted("DragBikeCentered");

		Do("tap ConstantInverse");
		AssertHighlighted("ConstantInverse");
		Assert.Equal(InputUI.UIControlMode.ConstantInverse, Controls.InputMode);

		StartGame();
		Assert.Equal(InputUI.UIControlMode.ConstantInverse, Controls.InputMode);
		Do("tap MenuButton", "tap Input");
		AssertHighlighted("ConstantInverse");
	}

	[Fact]
	public void TogglesShowOrHideButtonsInDragModes()
	{
		Do("tap MenuButton", "tap Input", "tap DragTouchCentered", "tap AccelerateToggle");
		Assert.Contains("AccelerateToggle [off], BrakeToggle [on]", Show());
		Assert.False(Object("AccelerateButton").activeSelf);
		Assert.True(Object("BrakeButton").activeSelf);
		Do("tap BrakeToggle");
		Assert.False(Object("BrakeButton").activeSelf);

		Do("tap Constant");
		Assert.True(Object("AccelerateButton").activeSelf && Object("BrakeButton").activeSelf);
		Do("tap DragBikeCentered", "tap AccelerateToggle", "tap BrakeToggle");
		Assert.True(Object("AccelerateButton").activeSelf && Object("BrakeButton").activeSelf);
	}
}
