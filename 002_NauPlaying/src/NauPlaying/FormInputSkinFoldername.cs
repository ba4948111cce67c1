/*
 * Shows a modal dialog that asks for the folder name to save a skin under, and lists the skins
 * already present as a guide. On construction it scans Generic.SkinFolderpath through a
 * SkinManager and fills the list box with each skin's title and folder. Double-clicking an entry
 * copies that folder name into the text box. OK copies the text box into SkinFoldername and Cancel
 * clears it. FormClosing then checks any close that is not a cancel: it rejects an empty name or
 * invalid file name characters, builds SkinFolderpath under the executable's skin folder, and asks
 * before reusing an existing folder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using NauPlaying.Skin;

namespace NauPlaying
{
  public class FormInputSkinFoldername : System.Windows.Forms.Form
  {
    #region = フィールド変数 =
    private IContainer components;

    private Button _button_OK;
    private Button _button_Cancel;
    private TextBox _textBox_SkinName;
    private Label _label_Meg;
    private ListBox _listBox_Skins;
    private Label label1;
    private SkinManager _skinManager;
    #endregion

    #region = プロパティ =
    /// <summary>
    /// Maps the list box selection back to a SkinManager entry. This works because UpdateSkinList
    /// adds items in the manager's enumeration order, so index i means the same skin in both.
    /// Returns null when nothing is selected (SelectedIndex is -1) or the manager is empty.
    /// </summary>
    private SkinInfo SelectedSkinSetting
    {
      get
      {
        if (_skinManager.Count == 0) return null;
        int i = _listBox_Skins.SelectedIndex;
        if (i < 0 || i >= _skinManager.Count) return null;
        return _skinManager[i];
      }
    }
    #endregion

    #region = プロパティ =
    /// <summary> フォームに表示されるメッセージ </summary>
    public string Message
    {
      get { return _label_Meg.Text; }
      set { _label_Meg.Text = value; }
    }

    /// <summary> フォームのタイトル </summary>
    public string Title
    {
      get { return this.Text; }
      set { this.Text = value; }
    }

    /// <summary> スキン名 </summary>
    public string SkinFoldername { get; set; }
    public string SkinFolderpath { get; set; }
    #endregion

    #region * コンストラクタ & デストラクタ *
    public FormInputSkinFoldername()
    {
      _skinManager = new SkinManager();

      // Starts as an empty string so that FormClosing's Length check never sees null.
      this.SkinFoldername = "";

      // InitializeComponent must run before UpdateSkinList, because the list box is created there.
      InitializeComponent();

      this.UpdateSkinList();
    }
    #endregion

    #region = イベントハンドラ =
    /// <summary>
    /// The OK button carries DialogResult.OK, so the form closes after this and FormClosing
    /// validates the name copied here.
    /// </summary>
    private void _button_OK_Click(object sender, EventArgs e)
    {
      this.SkinFoldername = _textBox_SkinName.Text;
    }

    /// <summary>
    /// Cleared so that a cancelled dialog leaves no name behind; FormClosing returns at once for
    /// Cancel.
    /// </summary>
    private void _button_Cancel_Click(object sender, EventArgs e)
    {
      this.SkinFoldername = "";
    }

    // フォームが閉じる前の処理
    private void FormInputSkinName_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Cancel の場合はそのまま
      if (this.DialogResult == DialogResult.Cancel)
        return;

      // スキン名が空文字か調べる
      if (this.SkinFoldername.Length == 0)
      {
        // An empty name keeps the dialog open without showing any message.
        e.Cancel = true;
        return;
      }

      // ファイル名に使用できない文字が無いかどうか調べる
      if (this.SkinFoldername.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
      {
        // Any character from Path.GetInvalidFileNameChars, such as '?' or ':', keeps the dialog
        // open after this warning.
        MessageBox.Show("スキン名には禁則文字を使用しないでください。", "なう、ぷれ～いんぐ！",
        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        e.Cancel = true;
        return;
      }

      // 保存先のスキンフォルダのフルパス
      this.SkinFolderpath =
        Path.GetDirectoryName(Application.ExecutablePath) + @"\skin\" + SkinFoldername;

      // 既存のフォルダが存在する場合は、上書きするか確認する
      if (Directory.Exists(this.SkinFolderpath))
      {
        // Button2 (No) is the default, so pressing Enter keeps the dialog open. Only Yes lets the
        // close go ahead with the existing folder.
        DialogResult dr = MessageBox.Show(
          "既存のフォルダが存在します。\n" + "上書きしますか？", "なう、ぷれ～いんぐ！",
          MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        if (dr != DialogResult.Yes)
          e.Cancel = true;
        else
          return;
      }
    }
    #endregion

    #region = 内部処理 =
    // スキン一覧を更新する
    private void UpdateSkinList()
    {
      // SeachSkinFiles clears the manager before scanning, so calling this again does not
      // duplicate entries.
      _skinManager.SeachSkinFiles(Generic.SkinFolderpath);

      _listBox_Skins.Items.Clear();

      foreach (SkinInfo info in _skinManager)
      {
        // The bracketed part comes from Generic.GetLastFolderName applied to the directory that
        // holds the setting file. A double-click copies this same value into the text box.
        _listBox_Skins.Items.Add(
          info.SkinSetting.SkinTitle + "- [Skin\\" +
          Generic.GetLastFolderName(Path.GetDirectoryName(info.Fullpath)) + "]");
      }
    }
    #endregion

    #region = イベントハンドラ =
    /// <summary>
    /// Does nothing when the selection does not map to a loaded skin.
    /// </summary>
    private void _listBox_Skins_DoubleClick(object sender, EventArgs e)
    {
      SkinInfo info = this.SelectedSkinSetting;
      if (info == null)
        return;

      _textBox_SkinName.Text = Generic.GetLastFolderName(Path.GetDirectoryName(info.Fullpath));
    }
    #endregion

    #region = デザイナが生成したコード =
    /// <summary>
    /// 使用されているリソースに後処理を実行します。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) { components.Dispose(); }
      base.Dispose(disposing);
    }


    #region Windows フォーム デザイナで生成されたコード
    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInputSkinFoldername));
      this._button_OK = new System.Windows.Forms.Button();
      this._button_Cancel = new System.Windows.Forms.Button();
      this._textBox_SkinName = new System.Windows.Forms.TextBox();
      this._label_Meg = new System.Windows.Forms.Label();
      this._listBox_Skins = new System.Windows.Forms.ListBox();
      this.label1 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // _button_OK
      // 
      this._button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._button_OK.Location = new System.Drawing.Point(120, 230);
      this._button_OK.Name = "_button_OK";
      this._button_OK.Size = new System.Drawing.Size(75, 23);
      this._button_OK.TabIndex = 2;
      this._button_OK.Text = "OK";
      this._button_OK.UseVisualStyleBackColor = true;
      this._button_OK.Click += new System.EventHandler(this._button_OK_Click);
      // 
      // _button_Cancel
      // 
      this._button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._button_Cancel.Location = new System.Drawing.Point(201, 230);
      this._button_Cancel.Name = "_button_Cancel";
      this._button_Cancel.Size = new System.Drawing.Size(75, 23);
      this._button_Cancel.TabIndex = 1;
      this._button_Cancel.Text = "キャンセル";
      this._button_Cancel.UseVisualStyleBackColor = true;
      this._button_Cancel.Click += new System.EventHandler(this._button_Cancel_Click);
      // 
      // _textBox_SkinName
      // 
      this._textBox_SkinName.Location = new System.Drawing.Point(12, 44);
      this._textBox_SkinName.Name = "_textBox_SkinName";
      this._textBox_SkinName.Size = new System.Drawing.Size(260, 19);
      this._textBox_SkinName.TabIndex = 0;
      // 
      // _label_Meg
      // 
      this._label_Meg.Location = new System.Drawing.Point(10, 9);
      this._label_Meg.Name = "_label_Meg";
      this._label_Meg.Size = new System.Drawing.Size(262, 32);
      this._label_Meg.TabIndex = 3;
      this._label_Meg.Text = "スキンを保存するフォルダ名を入力してね！";
      // 
      // _listBox_Skins
      // 
      this._listBox_Skins.FormattingEnabled = true;
      this._listBox_Skins.ItemHeight = 12;
      this._listBox_Skins.Location = new System.Drawing.Point(12, 93);
      this._listBox_Skins.Name = "_listBox_Skins";
      this._listBox_Skins.Size = new System.Drawing.Size(260, 124);
      this._listBox_Skins.TabIndex = 4;
      this._listBox_Skins.DoubleClick += new System.EventHandler(this._listBox_Skins_DoubleClick);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 78);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(152, 12);
      this.label1.TabIndex = 5;
      this.label1.Text = "Skin フォルダにあるほかのスキン";
      // 
      // FormInputSkinFoldername
      // 
      this.AcceptButton = this._button_OK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._button_Cancel;
      this.ClientSize = new System.Drawing.Size(285, 265);
      this.Controls.Add(this.label1);
      this.Controls.Add(this._listBox_Skins);
      this.Controls.Add(this._label_Meg);
      this.Controls.Add(this._textBox_SkinName);
      this.Controls.Add(this._button_Cancel);
      this.Controls.Add(this._button_OK);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormInputSkinFoldername";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "現在のスキンを保存";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormInputSkinName_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    #endregion
  }
}
