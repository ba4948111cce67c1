namespace NauPlaying
{
    partial class FormRegionEditor
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRegionEditor));
            this._statusStrip = new System.Windows.Forms.StatusStrip();
            this._toolStripStatusLabel_Msg = new System.Windows.Forms.ToolStripStatusLabel();
            this._toolStripStatusLabel_MousePoint = new System.Windows.Forms.ToolStripStatusLabel();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.oKToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editRgnEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.artworkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bkImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitBkImageSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this._menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _statusStrip
            // 
            this._statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripStatusLabel_Msg,
            this._toolStripStatusLabel_MousePoint});
            this._statusStrip.Location = new System.Drawing.Point(0, 207);
            this._statusStrip.Name = "_statusStrip";
            this._statusStrip.Size = new System.Drawing.Size(252, 23);
            this._statusStrip.SizingGrip = false;
            this._statusStrip.TabIndex = 1;
            this._statusStrip.Text = "statusStrip1";
            // 
            // _toolStripStatusLabel_Msg
            // 
            this._toolStripStatusLabel_Msg.Name = "_toolStripStatusLabel_Msg";
            this._toolStripStatusLabel_Msg.Size = new System.Drawing.Size(56, 18);
            this._toolStripStatusLabel_Msg.Text = "テキスト";
            // 
            // _toolStripStatusLabel_MousePoint
            // 
            this._toolStripStatusLabel_MousePoint.Name = "_toolStripStatusLabel_MousePoint";
            this._toolStripStatusLabel_MousePoint.Size = new System.Drawing.Size(40, 18);
            this._toolStripStatusLabel_MousePoint.Text = "(0, 0)";
            // 
            // _pictureBox
            // 
            this._pictureBox.Location = new System.Drawing.Point(51, 47);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(142, 143);
            this._pictureBox.TabIndex = 2;
            this._pictureBox.TabStop = false;
            this._pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this._pictureBox_MouseDown);
            this._pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this._pictureBox_MouseMove);
            this._pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._pictureBox_MouseUp);
            // 
            // _menuStrip
            // 
            this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileFToolStripMenuItem,
            this.editRgnEToolStripMenuItem});
            this._menuStrip.Location = new System.Drawing.Point(0, 0);
            this._menuStrip.Name = "_menuStrip";
            this._menuStrip.Size = new System.Drawing.Size(252, 26);
            this._menuStrip.TabIndex = 3;
            this._menuStrip.Text = "menuStrip1";
            // 
            // fileFToolStripMenuItem
            // 
            this.fileFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.oKToolStripMenuItem,
            this.cancelToolStripMenuItem});
            this.fileFToolStripMenuItem.Name = "fileFToolStripMenuItem";
            this.fileFToolStripMenuItem.Size = new System.Drawing.Size(85, 22);
            this.fileFToolStripMenuItem.Text = "ファイル(&F)";
            // 
            // oKToolStripMenuItem
            // 
            this.oKToolStripMenuItem.Name = "oKToolStripMenuItem";
            this.oKToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
            this.oKToolStripMenuItem.Text = "OK(Enter)";
            this.oKToolStripMenuItem.Click += new System.EventHandler(this.oKToolStripMenuItem_Click);
            // 
            // cancelToolStripMenuItem
            // 
            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            this.cancelToolStripMenuItem.Size = new System.Drawing.Size(169, 22);
            this.cancelToolStripMenuItem.Text = "キャンセル(ESC)";
            this.cancelToolStripMenuItem.Click += new System.EventHandler(this.cancelToolStripMenuItem_Click);
            // 
            // editRgnEToolStripMenuItem
            // 
            this.editRgnEToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.artworkToolStripMenuItem,
            this.textToolStripMenuItem,
            this.bkImageToolStripMenuItem,
            this.fitBkImageSizeToolStripMenuItem});
            this.editRgnEToolStripMenuItem.Name = "editRgnEToolStripMenuItem";
            this.editRgnEToolStripMenuItem.Size = new System.Drawing.Size(85, 22);
            this.editRgnEToolStripMenuItem.Text = "領域選択(&E)";
            // 
            // artworkToolStripMenuItem
            // 
            this.artworkToolStripMenuItem.Name = "artworkToolStripMenuItem";
            this.artworkToolStripMenuItem.Size = new System.Drawing.Size(417, 22);
            this.artworkToolStripMenuItem.Text = "アートワーク表示領域(&A)";
            this.artworkToolStripMenuItem.Click += new System.EventHandler(this.artworkToolStripMenuItem_Click);
            // 
            // textToolStripMenuItem
            // 
            this.textToolStripMenuItem.Name = "textToolStripMenuItem";
            this.textToolStripMenuItem.Size = new System.Drawing.Size(417, 22);
            this.textToolStripMenuItem.Text = "テキスト表示領域(&T)";
            this.textToolStripMenuItem.Click += new System.EventHandler(this.textToolStripMenuItem_Click);
            // 
            // bkImageToolStripMenuItem
            // 
            this.bkImageToolStripMenuItem.Name = "bkImageToolStripMenuItem";
            this.bkImageToolStripMenuItem.Size = new System.Drawing.Size(417, 22);
            this.bkImageToolStripMenuItem.Text = "バックグランドイメージ表示領域(&B)";
            this.bkImageToolStripMenuItem.Click += new System.EventHandler(this.bkImageToolStripMenuItem_Click);
            // 
            // fitBkImageSizeToolStripMenuItem
            // 
            this.fitBkImageSizeToolStripMenuItem.Name = "fitBkImageSizeToolStripMenuItem";
            this.fitBkImageSizeToolStripMenuItem.Size = new System.Drawing.Size(417, 22);
            this.fitBkImageSizeToolStripMenuItem.Text = "バックグランドイメージ表示領域をボードサイズに合わせる(&F)";
            this.fitBkImageSizeToolStripMenuItem.Click += new System.EventHandler(this.fitBkImageSizeToolStripMenuItem_Click);
            // 
            // FormRegionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(252, 230);
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._statusStrip);
            this.Controls.Add(this._menuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this._menuStrip;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormRegionEditor";
            this.Text = "領域編集";
            this.Load += new System.EventHandler(this.FormRegionSelect_Load);
            this.LocationChanged += new System.EventHandler(this.FormRegionSelect_LocationChanged);
            this._statusStrip.ResumeLayout(false);
            this._statusStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this._menuStrip.ResumeLayout(false);
            this._menuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip _statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel_MousePoint;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel_Msg;
        private System.Windows.Forms.MenuStrip _menuStrip;
        private System.Windows.Forms.ToolStripMenuItem editRgnEToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem artworkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem textToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bkImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem oKToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitBkImageSizeToolStripMenuItem;
    }
}
