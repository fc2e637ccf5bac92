// The settings window (with the device takeover panel), the name window and the help pages in the
// scenes whose buttons open them: the title's gear, the header's gear and help buttons (the cat help
// is the cage's). The gimmick help sits in the stage's menu.
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
	static partial void AddSettings(string scene, Transform ui)
	{
		if (scene == "Stage")
		{
			AddGimmickHelp(ui);
			return;
		}
		if (scene != "Title" && scene != "StageSelect000" && scene != "Cage") return;
		// The header's help and gear buttons where the scene has the header, else a help and a gear of their own.
		Header header = Of<Header>();
		HelpManager help = header != null ? header.helpManager : Obj("HelpManager", ui, typeof(HelpManager)).GetComponent<HelpManager>();
		if (help.helpPaper == null) AddHelp(help);
		if (header != null && header.catHelpManager.helpPaper == null) CatHelp(header.catHelpManager);
		Setting setting = AddSetting(ui, help);
		if (header != null) PartPress(header.gearButton, setting, "Open");
		else PartButton("settingButton", ui, "bt_setting", setting, "Open");
	}

	/// <summary>The settings window: sound, notification, language and name rows, help, privacy policy, contact id and the takeover panel.</summary>
	static Setting AddSetting(Transform ui, HelpManager help)
	{
		Setting s = Obj("Setting", ui, typeof(Setting)).GetComponent<Setting>();
		s.window = PartWindow("settingWindow", s);
		Transform w = s.window.transform;
		Sprite("title", w, "tx_setting_jp");
		s.SoundCheckSprite = PartCheck("bgmButton", PartRow("bgm", w, "BGM"), s, "ToggleMute");
		s.SECheckSprite = PartCheck("seButton", PartRow("se", w, "SE"), s, "ToggleMuteSE");
		s.notificationLabel = PartRow("notification", w, "");
		s.NotificationCheckSprite = PartCheck("notificationButton", s.notificationLabel, s, "ToggleNotification");
		s.languageLabel = PartRow("language", w, "");
		s.LanguageJpCheckSprite = PartCheck("textJpButton", s.languageLabel, s, "SetJpLanguage");
		s.LanguageEnCheckSprite = PartCheck("textEnButton", s.languageLabel, s, "SetEnLanguage");
		s.buttonLanguageLabel = PartRow("buttonLanguage", w, "");
		s.ButtonLanguageJpCheckSprite = PartCheck("buttonJpButton", s.buttonLanguageLabel, s, "SetJpButtonLanguage");
		s.ButtonLanguageEnCheckSprite = PartCheck("buttonEnButton", s.buttonLanguageLabel, s, "SetEnButtonLanguage");
		s.nameInputLabel = PartRow("name", w, "");
		s.nameInputButtonLabel = Label("label", PartButton("nameChangeButton", s.nameInputLabel.transform.parent, "tx_change_jp", s, "OpenNameInputWindow").transform, "");
		s.catNameLabel = PartRow("catName", w, "");
		s.nameDispCheckSprite = PartCheck("nameDispButton", s.catNameLabel, s, "ToggleNameDisp");
		s.helpLabel = PartRow("help", w, "");
		PartButton("settingHelpButton", s.helpLabel.transform.parent, "bt_help", help, "OpenHelp");
		s.descriprionLabel = PartRow("description", w, "");
		PartButton("policyButton", s.descriprionLabel.transform.parent, "bt_policy", s, "OpenPlivacyPolicy");
		UILabel contact = PartRow("contact", w, "");
		Set(s, "desLabel", contact);
		Set(s, "contactIDLabel", Label("id", contact.transform.parent, ""));
		AddDeviceChange(s, w);
		PartButton("settingCloseButton", w, "bt_close", s, "Close");

		// The player's name window of the scene, or a new one.
		s.nameInputWindow = System.Array.Find(Resources.FindObjectsOfTypeAll<NameInputWindow>(), x => !x.catNameFlag);
		if (s.nameInputWindow != null) return s;
		NameInputWindow n = Obj("NameInputWindow", ui, typeof(NameInputWindow)).GetComponent<NameInputWindow>();
		n.window = PartWindow("nameWindow", n);
		n.titleText = n.window.textLabel = Label("title", n.window, "");
		n.inputName = PartInput("nameInput", n.window);
		PartButton("nameOkButton", n.window, "bt_ok", n, "SaveUserName");
		n.catHelpManager = help;
		s.nameInputWindow = n;
		return s;
	}

	/// <summary>The takeover panel: publish and take-over buttons, the code window, the input window and the error window.</summary>
	static void AddDeviceChange(Setting s, Transform w)
	{
		DeviceChangeCode d = Obj("deviceChange", w, typeof(DeviceChangeCode)).GetComponent<DeviceChangeCode>();
		s.deviceChangeCodeTitleLabel = Label("title", d, "");
		s.deviceChangeCodeDesLabel = Label("description", d, "");
		s.getChangeCodeLabel = Label("label", PartButton("publishButton", d, "bt_publish", d, "DeviceLoadChangeCode").transform, "");
		s.executeDeviceChangeLabel = Label("label", PartButton("takeOverButton", d, "bt_take_over", d, "OpenChangeWindow").transform, "");

		d.changeWindow = PartWindow("changeWindow", d);
		d.changeWindow.textLabel = Label("changeDes", d.changeWindow, "");
		Sprite("title", d.changeWindow, "tx_take_over_jp");
		d.uiInputChangeCode = PartInput("changeCodeInput", d.changeWindow);
		d.exampleChangeLabel = Label("changeExample", d.changeWindow, "");
		UILabel invitationDes = Label("invitationDes", d.changeWindow, "");
		d.uiInputInvitationCode = PartInput("invitationCodeInput", d.changeWindow);
		d.exampleInvitationLabel = Label("invitationExample", d.changeWindow, "");
		PartButton("executeButton", d.changeWindow, "bt_ok", d, "DeviceExecuteDeviceChange");
		PartButton("changeCloseButton", d.changeWindow, "bt_close", d.changeWindow, "Close");

		d.codeWindow = PartWindow("codeWindow", d);
		Sprite("title", d.codeWindow, "tx_publish_jp");
		d.codeWindow.textLabel = Label("changeDes", d.codeWindow, "");
		d.changeCodeLabel = Label("changeCode", d.codeWindow, "");
		d.changeDesLabelList = new List<UILabel> { d.changeWindow.textLabel, d.codeWindow.textLabel };
		d.invitaionDesLabelList = new List<UILabel> { invitationDes, Label("invitationDes", d.codeWindow, "") };
		d.invitationCodeLabel = Label("invitationCode", d.codeWindow, "");
		d.expirationDateDesLabel = Label("expirationDes", d.codeWindow, "");
		d.expirationDateLabel = Label("expirationDate", d.codeWindow, "");
		PartButton("codeCloseButton", d.codeWindow, "bt_close", d.codeWindow, "Close");

		d.errorWindow = PartWindow("errorWindow", d);
		d.errorLabel = d.errorWindow.textLabel = Label("error", d.errorWindow, "");
		PartButton("errorCloseButton", d.errorWindow, "bt_close", d.errorWindow, "Close");
	}

	/// <summary>The help pages: a page drawn from Resources (help_jp_N, help_en_N), previous, next, n/8 and the end buttons.</summary>
	static HelpManager AddHelp(HelpManager h)
	{
		h.tutorialSpriteNameEn = "help_en_";
		h.helpPaper = Obj("helpPaper", h, typeof(UIPanel));
		h.endPanel = h.helpPaper.GetComponent<UIPanel>();
		GameObject page = Obj("page", h.endPanel, typeof(MeshRenderer), typeof(ResourcesBytesLoader));
		h.resourcesBytesLoader = page.GetComponent<ResourcesBytesLoader>();
		h.resourcesBytesLoader.material = new Material();
		h.resourcesBytesLoader.uiPanel = h.endPanel;
		Set(h.resourcesBytesLoader, "_renderer", page.GetComponent<MeshRenderer>());
		h.prevPaperButton = PartButton("prevButton", h.endPanel, "bt_prev", h, "PrevPaper").GetComponent<UISprite>();
		h.nextPaperButton = PartButton("nextButton", h.endPanel, "bt_next", h, "NextPaper").GetComponent<UISprite>();
		h.pageIndexLabel = Label("pageIndex", h.endPanel, "");
		h.endObject = PartButton("endButton", h.endPanel, "bt_end", h, "EndPaper");
		h.endLabel = Label("label", h.endObject.transform, "");
		h.flagEndObject = PartButton("skipButton", h.endPanel, "bt_close", h, "EndPaper");
		h.helpPaper.SetActive(false);
		return h;
	}

	/// <summary>The gimmick help window: pages one at a time, previous, next, n/N and close, opened by the help button of the stage's menu.</summary>
	static void AddGimmickHelp(Transform ui)
	{
		GimmickHelpManager g = Obj("GimmickHelpManager", ui, typeof(GimmickHelpManager)).GetComponent<GimmickHelpManager>();
		g.window = PartWindow("gimmickHelpWindow", g);
		g.pageList = new List<GameObject>();
		for (int i = 1; i <= 4; i++)
		{
			g.pageList.Add(Obj("page" + i, g.window, typeof(UISprite)));
			g.pageList[i - 1].SetActive(false);
		}
		g.pageLabel = g.window.textLabel = Label("pageLabel", g.window, "");
		g.prevButton = PartButton("gimmickPrevButton", g.window, "bt_prev", g, "PrevPaper");
		g.prevButton.SetActive(false);
		g.nextButton = PartButton("gimmickNextButton", g.window, "bt_next", g, "NextPaper");
		PartButton("gimmickCloseButton", g.window, "bt_close", g, "EndPaper");
		GameManager stage = Of<GameManager>();
		PartButton("gimmickHelpButton", stage != null ? stage.menuWindow.transform : ui, "bt_help", g, "OpenHelp");
	}

	/// <summary>A closed popup window.</summary>
	static MessageWindow PartWindow(string name, Component parent)
	{
		GameObject go = Obj(name, parent, typeof(MessageWindow));
		go.SetActive(false);
		return go.GetComponent<MessageWindow>();
	}

	/// <summary>A row of the settings list with its title label.</summary>
	static UILabel PartRow(string name, Component parent, string text)
	{
		return Label("label", Obj(name, parent).transform, text);
	}

	/// <summary>A check box button in the row, sending the method; its check mark is returned.</summary>
	static UISprite PartCheck(string name, UILabel row, Component target, string method)
	{
		return Sprite("check", PartButton(name, row.transform.parent, "check_box", target, method).transform, "check");
	}

	static UIInput PartInput(string name, Component parent)
	{
		UIInput input = Obj(name, parent, typeof(UIInput)).GetComponent<UIInput>();
		input.label = Label("label", input, "");
		return input;
	}

	/// <summary>A button: a sprite with a TouchMessage sending the method to the target.</summary>
	static GameObject PartButton(string name, Component parent, string sprite, Component target, string method)
	{
		return PartPress(Sprite(name, parent, sprite).gameObject, target, method);
	}

	/// <summary>Makes an object a button sending the method to the target.</summary>
	static GameObject PartPress(GameObject go, Component target, string method)
	{
		TouchMessage touch = go.GetComponent<TouchMessage>() ?? go.AddComponent<TouchMessage>();
		touch.callMethodList.Add(new Cross.CallMethod(target.gameObject, method));
		return go;
	}
}
