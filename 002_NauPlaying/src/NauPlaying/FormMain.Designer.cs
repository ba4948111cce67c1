namespace NauPlaying
{
    partial class FormMain
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose() ;
            }
            base.Dispose( disposing ) ;
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this._contextMenuStrip_NotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prevToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.volUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.volDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.useiTunesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useWinampToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.switchNotifyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableIntroModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._timer_PluginEvent = new System.Windows.Forms.Timer(this.components);
            this._timer_Intro = new System.Windows.Forms.Timer(this.components);
            this._timer_AppSearch = new System.Windows.Forms.Timer(this.components);
            this._contextMenuStrip_NotifyIcon.SuspendLayout();
            this.SuspendLayout();
            // 
            // _notifyIcon
            // 
            this._notifyIcon.ContextMenuStrip = this._contextMenuStrip_NotifyIcon;
            this._notifyIcon.Text = "なう、ぷれ～いんぐ！";
            this._notifyIcon.Visible = true;
            this._notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this._notifyIcon_MouseDoubleClick);
            // 
            // _contextMenuStrip_NotifyIcon
            // 
            this._contextMenuStrip_NotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playToolStripMenuItem,
            this.nextToolStripMenuItem,
            this.prevToolStripMenuItem,
            this.volUpToolStripMenuItem,
            this.volDownToolStripMenuItem,
            this.toolStripSeparator3,
            this.useiTunesToolStripMenuItem,
            this.useWinampToolStripMenuItem,
            this.toolStripSeparator1,
            this.switchNotifyToolStripMenuItem,
            this.enableIntroModeToolStripMenuItem,
            this.configToolStripMenuItem,
            this.helpToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            this._contextMenuStrip_NotifyIcon.Name = "_contextMenuStrip_NotifyIcon";
            this._contextMenuStrip_NotifyIcon.Size = new System.Drawing.Size(207, 308);
            this._contextMenuStrip_NotifyIcon.Opening += new System.ComponentModel.CancelEventHandler(this._contextMenuStrip_NotifyIcon_Opening);
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.Image = global::NauPlaying.Properties.Resources.MenuPlay;
            this.playToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Red;
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.playToolStripMenuItem.Text = "再生(&P)";
            this.playToolStripMenuItem.Click += new System.EventHandler(this.playToolStripMenuItem_Click);
            // 
            // nextToolStripMenuItem
            // 
            this.nextToolStripMenuItem.Image = global::NauPlaying.Properties.Resources.MenuNext;
            this.nextToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Red;
            this.nextToolStripMenuItem.Name = "nextToolStripMenuItem";
            this.nextToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.nextToolStripMenuItem.Text = "次の曲(&N)";
            this.nextToolStripMenuItem.Click += new System.EventHandler(this.nextToolStripMenuItem_Click);
            // 
            // prevToolStripMenuItem
            // 
            this.prevToolStripMenuItem.Image = global::NauPlaying.Properties.Resources.MenuPrev;
            this.prevToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Red;
            this.prevToolStripMenuItem.Name = "prevToolStripMenuItem";
            this.prevToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.prevToolStripMenuItem.Text = "前の曲(&V)";
            this.prevToolStripMenuItem.Click += new System.EventHandler(this.prevToolStripMenuItem_Click);
            // 
            // volUpToolStripMenuItem
            // 
            this.volUpToolStripMenuItem.Image = global::NauPlaying.Properties.Resources.MenuVolUp;
            this.volUpToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Red;
            this.volUpToolStripMenuItem.Name = "volUpToolStripMenuItem";
            this.volUpToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.volUpToolStripMenuItem.Text = "音量を上げる(&U)";
            this.volUpToolStripMenuItem.Click += new System.EventHandler(this.volUpToolStripMenuItem_Click);
            // 
            // volDownToolStripMenuItem
            // 
            this.volDownToolStripMenuItem.Image = global::NauPlaying.Properties.Resources.MenuVolDown;
            this.volDownToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Red;
            this.volDownToolStripMenuItem.Name = "volDownToolStripMenuItem";
            this.volDownToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.volDownToolStripMenuItem.Text = "音量を下げる(&D)";
            this.volDownToolStripMenuItem.Click += new System.EventHandler(this.volDownToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(203, 6);
            // 
            // useiTunesToolStripMenuItem
            // 
            this.useiTunesToolStripMenuItem.Name = "useiTunesToolStripMenuItem";
            this.useiTunesToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.useiTunesToolStripMenuItem.Text = "iTunesを使用する(&I)";
            this.useiTunesToolStripMenuItem.Click += new System.EventHandler(this.useiTunesToolStripMenuItem_Click);
            // 
            // useWinampToolStripMenuItem
            // 
            this.useWinampToolStripMenuItem.Name = "useWinampToolStripMenuItem";
            this.useWinampToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.useWinampToolStripMenuItem.Text = "Winampを使用する(&W)";
            this.useWinampToolStripMenuItem.Click += new System.EventHandler(this.useWinampToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(203, 6);
            // 
            // switchNotifyToolStripMenuItem
            // 
            this.switchNotifyToolStripMenuItem.Checked = true;
            this.switchNotifyToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.switchNotifyToolStripMenuItem.Name = "switchNotifyToolStripMenuItem";
            this.switchNotifyToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.switchNotifyToolStripMenuItem.Text = "通知する(&N)";
            this.switchNotifyToolStripMenuItem.ToolTipText = "通知のON/OFFを切り替えます。";
            this.switchNotifyToolStripMenuItem.Click += new System.EventHandler(this.switchNotifyToolStripMenuItem_Click);
            // 
            // enableIntroModeToolStripMenuItem
            // 
            this.enableIntroModeToolStripMenuItem.Name = "enableIntroModeToolStripMenuItem";
            this.enableIntroModeToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.enableIntroModeToolStripMenuItem.Text = "イントロモード(&I)";
            this.enableIntroModeToolStripMenuItem.ToolTipText = "イントロモードのON/OFFを切り替えます。";
            this.enableIntroModeToolStripMenuItem.Click += new System.EventHandler(this.enableIntroModeToolStripMenuItem_Click);
            // 
            // configToolStripMenuItem
            // 
            this.configToolStripMenuItem.Name = "configToolStripMenuItem";
            this.configToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.configToolStripMenuItem.Text = "設定(&S)...";
            this.configToolStripMenuItem.ToolTipText = "設定ダイアログを表示します。";
            this.configToolStripMenuItem.Click += new System.EventHandler(this.configToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewHelpToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.helpToolStripMenuItem.Text = "ヘルプ(&H)";
            // 
            // viewHelpToolStripMenuItem
            // 
            this.viewHelpToolStripMenuItem.Name = "viewHelpToolStripMenuItem";
            this.viewHelpToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.viewHelpToolStripMenuItem.Text = "ヘルプの表示(&V)...";
            this.viewHelpToolStripMenuItem.Click += new System.EventHandler(this.viewHelpToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.aboutToolStripMenuItem.Text = "バージョン情報(&A)...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(203, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(206, 22);
            this.exitToolStripMenuItem.Text = "終了(&X)";
            this.exitToolStripMenuItem.ToolTipText = "なう、ぷれ～いんぐ！を終了します。";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // _timer_PluginEvent
            // 
            this._timer_PluginEvent.Enabled = true;
            this._timer_PluginEvent.Tick += new System.EventHandler(this._timer_Tick);
            // 
            // _timer_Intro
            // 
            this._timer_Intro.Tick += new System.EventHandler(this._timer_Intro_Tick);
            // 
            // _timer_AppSearch
            // 
            this._timer_AppSearch.Enabled = true;
            this._timer_AppSearch.Interval = 1000;
            this._timer_AppSearch.Tick += new System.EventHandler(this._timer_AppSearch_Tick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(240, 90);
            this.Name = "FormMain";
            this.Text = "なう！ぷれ～いんぐ！";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this._contextMenuStrip_NotifyIcon.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.NotifyIcon _notifyIcon;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip_NotifyIcon;
        private System.Windows.Forms.ToolStripMenuItem configToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem switchNotifyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Timer _timer_PluginEvent;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem prevToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewHelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.Timer _timer_Intro;
        private System.Windows.Forms.ToolStripMenuItem enableIntroModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem volUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem volDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useiTunesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem useWinampToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.Timer _timer_AppSearch;
    }
}
