// The rules of the game's UI framework and state that the jobs rest on: a tap reaches its handler, a message
// box's code comes back to the object that opened it, a menu type puts up its menu, profile values are kept.
using System;
using System.IO;
using AldaRex;
using UnityEngine;
using Xunit;

// what a box or menu does with the framework's messages: counts them
public class FrameworkListener : MonoBehaviour
{
	public int taps, pressed, okCode = int.MinValue, cancelCode = int.MinValue;
	void onTap() { taps++; }
	void onSelectionChanged() { pressed++; }
	void onMessageBoxOKClicked(int code) { okCode = code; }
	void onMessageBoxCancelledClicked(int code) { cancelCode = code; }
}

public class FrameworkTests : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));

	public FrameworkTests()
	{
		Host.Reset();
		Directory.CreateDirectory(prefs);
		Environment.SetEnvironmentVariable("PREFS_DIR", prefs);
		PlayerPrefs.DeleteAll();
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(prefs, true); } catch (IOException) { }
	}

	static FrameworkListener NewListener()
	{
		return new GameObject("listener").AddComponent<FrameworkListener>();
	}

	[Fact]
	public void ATapSendsTheNamedMethodToTheListenerUnlessTheButtonIsOff()
	{
		FrameworkListener listener = NewListener();
		UI_Button button = new GameObject("button").AddComponent<UI_Button>();
		button.AddEventListener(listener.gameObject, "onTap", "onSelectionChanged");
		Host.Step();

		Host.Click(button.gameObject);
		Assert.Equal(1, listener.taps);
		Assert.Equal(1, listener.pressed);

		button.SetInteractable(false);
		Host.Click(button.gameObject);
		Assert.Equal(1, listener.taps);
	}

	[Fact]
	public void AToggleOfASetTurnsTheOthersOffAndSendsOnlyWhenTurnedOn()
	{
		FrameworkListener listener = NewListener();
		GameObject set = new GameObject("tabs");
		UI_ToggleButton first = new GameObject("first").AddComponent<UI_ToggleButton>();
		UI_ToggleButton second = new GameObject("second").AddComponent<UI_ToggleButton>();
		first.transform.SetParent(set.transform);
		second.transform.SetParent(set.transform);
		second.AddEventListener(listener.gameObject, "onTap");
		first.ToggleOnOff(true);
		Host.Step();

		Host.Click(second.gameObject);
		Host.Click(second.gameObject);
		Assert.Equal(1, listener.taps);
		Assert.True(second.isOn);
		Assert.False(first.isOn);
	}

	[Fact]
	public void AMessageBoxGivesItsCodeBackToTheObjectThatOpenedIt()
	{
		FrameworkListener listener = NewListener();
		UI_MessageBox.instance.Show(listener.gameObject, "ID_Warning", "ID_QuitMessage", MessageBoxType.OK_CANCEL, 7, true);
		Host.Step();
		Host.Click(UI_MessageBox.instance.btnOK.gameObject);
		Assert.Equal(7, listener.okCode);

		UI_MessageBox.instance.Show(listener.gameObject, "Error", "text", MessageBoxType.OK_CANCEL, 8);
		Host.Click(UI_MessageBox.instance.btnCancel.gameObject);
		Assert.Equal(8, listener.cancelCode);
		Assert.Equal(7, listener.okCode);
	}

	[Fact]
	public void CreatingAMenuTakesTheCurrentOneDown()
	{
		MainMenuManager manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
		Host.Step();
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(LoginMenu)));

		manager.DestroyBox();
		Host.Step();
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Menu)));
	}

	[Fact]
	public void ProfileValuesAreKeptInThePrefsFile()
	{
		Assert.Equal(string.Empty, PlayerProfile.LifeStartTime);
		PlayerProfile.ClearSavedData();
		PlayerProfile.Language = "English";
		BaseProfile.SetIntArrayValue("Wins", new int[3]);
		BaseProfile.AddToIntArrayValueWithIndex("Wins", 1, 5);

		Host.Reset(); // drops the prefs held in memory: what follows is read back from the file
		Assert.NotEqual(string.Empty, PlayerProfile.LifeStartTime);
		Assert.Equal(ELanguage.English, Localisation.instance.Language);
		Assert.Equal(5, BaseProfile.GetIntArrayIndex("Wins", 1));
	}
}
