/*
 * Provides a properties dialog for the thumbnail view, with a Thumbnails tab and an Exclusions
 * tab. The caller first runs Initialize to copy settings from a NeoPhotoMesaState into public
 * fields. The first Activated event then copies those fields into the controls. OK and Apply both
 * read the controls back into the fields through UpdateProperty. Apply then goes on to
 * UpdateWindowState, which writes each differing field into the main window's state and returns a
 * bit mask that the window uses to refresh. The filled and exclusionchanged flags are the state
 * kept between these calls, and Initialize resets both of them.
 */
namespace NeoPhotoMesaView
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Windows.Forms.Design;
  using SharpLibrary.WinControls;
  using Fenrofen.PhotoMesaControl;

  /// <summary>
  /// Properties dialog for the thumbnail view. Settings pass through the public fields: Initialize
  /// fills them from a NeoPhotoMesaState, Activated copies them into the controls, UpdateProperty
  /// reads them back, and UpdateWindowState pushes any differences to a state object.
  /// </summary>
  public class FrmProperty : System.Windows.Forms.Form
  {
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.TabPage tabPage2;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.CheckBox checkCaption;
    private System.Windows.Forms.CheckBox checkNumberOfLabel;
    private System.Windows.Forms.CheckBox checkFrame;
    private System.Windows.Forms.CheckBox checkBullet;
    private System.Windows.Forms.CheckBox checkLabel;
    private System.Windows.Forms.GroupBox groupBox2;
    private SharpLibrary.WinControls.HSkinnedSlider sliderGroupSpacing;
    private SharpLibrary.WinControls.HSkinnedSlider sliderImageSpacing;
    private System.Windows.Forms.RadioButton radioDropShadowNever;
    private System.Windows.Forms.RadioButton radioDropShadowNotWhileZoom;
    private System.Windows.Forms.RadioButton radioDropShadowAlways;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label labelGroupSpacing;
    private System.Windows.Forms.Label labelImageSpacing;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Button buttonApply;
    private System.Windows.Forms.GroupBox groupBox5;
    private System.Windows.Forms.RadioButton radioThumbnailFullPath;
    private System.Windows.Forms.RadioButton radioThumbnailDetailedLevel;
    private System.Windows.Forms.GroupBox groupBox6;
    private System.Windows.Forms.Panel panel1;

    /// <summary>
    /// Builds and lays out every control and wires the event handlers: slider ValueChange, the two
    /// check box CheckedChanged events, the exclusion KeyDown, the OK and Apply clicks, and the
    /// form's Activated event. It also sets the slider ranges, group spacing to 1..30 and image
    /// spacing to 1..50, each starting at 10. Cancel closes the dialog through its DialogResult and
    /// the form's CancelButton without touching the fields. The threshold box starts as "500", and
    /// that text stays until Activated replaces it.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmProperty));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabPage2 = new System.Windows.Forms.TabPage();
      this.groupBox8 = new System.Windows.Forms.GroupBox();
      this.textBoxThreshold = new System.Windows.Forms.TextBox();
      this.checkBoxShowRepresentativePhoto = new System.Windows.Forms.CheckBox();
      this.groupBox7 = new System.Windows.Forms.GroupBox();
      this.checkShowTips = new System.Windows.Forms.CheckBox();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.checkPreviewTextResolution = new System.Windows.Forms.CheckBox();
      this.checkPreviewTextDate = new System.Windows.Forms.CheckBox();
      this.checkPreviewTextFileName = new System.Windows.Forms.CheckBox();
      this.checkBoxPreviewImage = new System.Windows.Forms.CheckBox();
      this.groupBox6 = new System.Windows.Forms.GroupBox();
      this.checkBoxDate = new System.Windows.Forms.CheckBox();
      this.checkBoxFileName = new System.Windows.Forms.CheckBox();
      this.groupBox5 = new System.Windows.Forms.GroupBox();
      this.radioThumbnailDetailedLevel = new System.Windows.Forms.RadioButton();
      this.radioThumbnailFullPath = new System.Windows.Forms.RadioButton();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.radioDropShadowAlways = new System.Windows.Forms.RadioButton();
      this.radioDropShadowNotWhileZoom = new System.Windows.Forms.RadioButton();
      this.radioDropShadowNever = new System.Windows.Forms.RadioButton();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.labelImageSpacing = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.labelGroupSpacing = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.sliderImageSpacing = new SharpLibrary.WinControls.HSkinnedSlider();
      this.label3 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.sliderGroupSpacing = new SharpLibrary.WinControls.HSkinnedSlider();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.checkBullet = new System.Windows.Forms.CheckBox();
      this.checkLabel = new System.Windows.Forms.CheckBox();
      this.checkCaption = new System.Windows.Forms.CheckBox();
      this.checkNumberOfLabel = new System.Windows.Forms.CheckBox();
      this.checkFrame = new System.Windows.Forms.CheckBox();
      this.tabPage1 = new System.Windows.Forms.TabPage();
      this.textBoxExclusion = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.buttonApply = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.tabControl1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      this.groupBox8.SuspendLayout();
      this.groupBox7.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.groupBox6.SuspendLayout();
      this.groupBox5.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabPage2);
      this.tabControl1.Controls.Add(this.tabPage1);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(414, 312);
      this.tabControl1.TabIndex = 0;
      // 
      // tabPage2
      // 
      this.tabPage2.BackColor = System.Drawing.SystemColors.Info;
      this.tabPage2.Controls.Add(this.groupBox8);
      this.tabPage2.Controls.Add(this.groupBox7);
      this.tabPage2.Controls.Add(this.groupBox4);
      this.tabPage2.Controls.Add(this.groupBox6);
      this.tabPage2.Controls.Add(this.groupBox5);
      this.tabPage2.Controls.Add(this.groupBox2);
      this.tabPage2.Controls.Add(this.groupBox3);
      this.tabPage2.Controls.Add(this.groupBox1);
      this.tabPage2.Location = new System.Drawing.Point(4, 22);
      this.tabPage2.Name = "tabPage2";
      this.tabPage2.Size = new System.Drawing.Size(406, 286);
      this.tabPage2.TabIndex = 1;
      this.tabPage2.Text = "Thumbnails";
      // 
      // groupBox8
      // 
      this.groupBox8.Controls.Add(this.textBoxThreshold);
      this.groupBox8.Controls.Add(this.checkBoxShowRepresentativePhoto);
      this.groupBox8.Location = new System.Drawing.Point(240, 0);
      this.groupBox8.Name = "groupBox8";
      this.groupBox8.Size = new System.Drawing.Size(160, 96);
      this.groupBox8.TabIndex = 38;
      this.groupBox8.TabStop = false;
      this.groupBox8.Text = "Search Result Display";
      // 
      // textBoxThreshold
      // 
      this.textBoxThreshold.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.textBoxThreshold.Location = new System.Drawing.Point(24, 72);
      this.textBoxThreshold.Name = "textBoxThreshold";
      this.textBoxThreshold.Size = new System.Drawing.Size(104, 20);
      this.textBoxThreshold.TabIndex = 8;
      this.textBoxThreshold.Text = "500";
      // 
      // checkBoxShowRepresentativePhoto
      // 
      this.checkBoxShowRepresentativePhoto.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.checkBoxShowRepresentativePhoto.Checked = true;
      this.checkBoxShowRepresentativePhoto.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxShowRepresentativePhoto.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBoxShowRepresentativePhoto.Location = new System.Drawing.Point(8, 16);
      this.checkBoxShowRepresentativePhoto.Name = "checkBoxShowRepresentativePhoto";
      this.checkBoxShowRepresentativePhoto.Size = new System.Drawing.Size(160, 56);
      this.checkBoxShowRepresentativePhoto.TabIndex = 7;
      this.checkBoxShowRepresentativePhoto.Text = "Switch to \'Representative Photos\' mode if the number of displayed photos is greate" +
        "r than";
      this.checkBoxShowRepresentativePhoto.CheckedChanged += new System.EventHandler(this.checkBoxShowRepresentativePhoto_CheckedChanged);
      // 
      // groupBox7
      // 
      this.groupBox7.Controls.Add(this.checkShowTips);
      this.groupBox7.Location = new System.Drawing.Point(8, 240);
      this.groupBox7.Name = "groupBox7";
      this.groupBox7.Size = new System.Drawing.Size(120, 40);
      this.groupBox7.TabIndex = 37;
      this.groupBox7.TabStop = false;
      this.groupBox7.Text = "Navigation Indicator";
      // 
      // checkShowTips
      // 
      this.checkShowTips.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.checkShowTips.Checked = true;
      this.checkShowTips.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkShowTips.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkShowTips.Location = new System.Drawing.Point(8, 20);
      this.checkShowTips.Name = "checkShowTips";
      this.checkShowTips.Size = new System.Drawing.Size(80, 16);
      this.checkShowTips.TabIndex = 7;
      this.checkShowTips.Text = "Show tips";
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.checkPreviewTextResolution);
      this.groupBox4.Controls.Add(this.checkPreviewTextDate);
      this.groupBox4.Controls.Add(this.checkPreviewTextFileName);
      this.groupBox4.Controls.Add(this.checkBoxPreviewImage);
      this.groupBox4.Location = new System.Drawing.Point(140, 168);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new System.Drawing.Size(120, 112);
      this.groupBox4.TabIndex = 36;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Thumbnail Preview";
      // 
      // checkPreviewTextResolution
      // 
      this.checkPreviewTextResolution.Location = new System.Drawing.Point(16, 88);
      this.checkPreviewTextResolution.Name = "checkPreviewTextResolution";
      this.checkPreviewTextResolution.Size = new System.Drawing.Size(80, 16);
      this.checkPreviewTextResolution.TabIndex = 9;
      this.checkPreviewTextResolution.Text = "Resolution";
      // 
      // checkPreviewTextDate
      // 
      this.checkPreviewTextDate.Location = new System.Drawing.Point(16, 64);
      this.checkPreviewTextDate.Name = "checkPreviewTextDate";
      this.checkPreviewTextDate.Size = new System.Drawing.Size(80, 16);
      this.checkPreviewTextDate.TabIndex = 8;
      this.checkPreviewTextDate.Text = "Date";
      // 
      // checkPreviewTextFileName
      // 
      this.checkPreviewTextFileName.Location = new System.Drawing.Point(16, 40);
      this.checkPreviewTextFileName.Name = "checkPreviewTextFileName";
      this.checkPreviewTextFileName.Size = new System.Drawing.Size(80, 16);
      this.checkPreviewTextFileName.TabIndex = 7;
      this.checkPreviewTextFileName.Text = "File Name";
      // 
      // checkBoxPreviewImage
      // 
      this.checkBoxPreviewImage.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.checkBoxPreviewImage.Checked = true;
      this.checkBoxPreviewImage.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxPreviewImage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBoxPreviewImage.Location = new System.Drawing.Point(16, 16);
      this.checkBoxPreviewImage.Name = "checkBoxPreviewImage";
      this.checkBoxPreviewImage.Size = new System.Drawing.Size(80, 16);
      this.checkBoxPreviewImage.TabIndex = 6;
      this.checkBoxPreviewImage.Text = "Image";
      this.checkBoxPreviewImage.CheckedChanged += new System.EventHandler(this.checkBoxPreviewImage_CheckedChanged);
      // 
      // groupBox6
      // 
      this.groupBox6.Controls.Add(this.checkBoxDate);
      this.groupBox6.Controls.Add(this.checkBoxFileName);
      this.groupBox6.Location = new System.Drawing.Point(140, 104);
      this.groupBox6.Name = "groupBox6";
      this.groupBox6.Size = new System.Drawing.Size(120, 56);
      this.groupBox6.TabIndex = 35;
      this.groupBox6.TabStop = false;
      this.groupBox6.Text = "Thumbnail Title";
      // 
      // checkBoxDate
      // 
      this.checkBoxDate.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.checkBoxDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBoxDate.Location = new System.Drawing.Point(16, 35);
      this.checkBoxDate.Name = "checkBoxDate";
      this.checkBoxDate.Size = new System.Drawing.Size(80, 16);
      this.checkBoxDate.TabIndex = 8;
      this.checkBoxDate.Text = "Date";
      // 
      // checkBoxFileName
      // 
      this.checkBoxFileName.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.checkBoxFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBoxFileName.Location = new System.Drawing.Point(16, 16);
      this.checkBoxFileName.Name = "checkBoxFileName";
      this.checkBoxFileName.Size = new System.Drawing.Size(80, 16);
      this.checkBoxFileName.TabIndex = 7;
      this.checkBoxFileName.Text = "File Name";
      // 
      // groupBox5
      // 
      this.groupBox5.Controls.Add(this.radioThumbnailDetailedLevel);
      this.groupBox5.Controls.Add(this.radioThumbnailFullPath);
      this.groupBox5.Location = new System.Drawing.Point(264, 200);
      this.groupBox5.Name = "groupBox5";
      this.groupBox5.Size = new System.Drawing.Size(136, 80);
      this.groupBox5.TabIndex = 34;
      this.groupBox5.TabStop = false;
      this.groupBox5.Text = "Show Group Labels";
      // 
      // radioThumbnailDetailedLevel
      // 
      this.radioThumbnailDetailedLevel.Location = new System.Drawing.Point(8, 48);
      this.radioThumbnailDetailedLevel.Name = "radioThumbnailDetailedLevel";
      this.radioThumbnailDetailedLevel.Size = new System.Drawing.Size(125, 24);
      this.radioThumbnailDetailedLevel.TabIndex = 1;
      this.radioThumbnailDetailedLevel.Text = "Most Detailed Level";
      // 
      // radioThumbnailFullPath
      // 
      this.radioThumbnailFullPath.Checked = true;
      this.radioThumbnailFullPath.Location = new System.Drawing.Point(8, 24);
      this.radioThumbnailFullPath.Name = "radioThumbnailFullPath";
      this.radioThumbnailFullPath.TabIndex = 0;
      this.radioThumbnailFullPath.TabStop = true;
      this.radioThumbnailFullPath.Text = "Full Path";
      // 
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.radioDropShadowAlways);
      this.groupBox2.Controls.Add(this.radioDropShadowNotWhileZoom);
      this.groupBox2.Controls.Add(this.radioDropShadowNever);
      this.groupBox2.Location = new System.Drawing.Point(264, 104);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(136, 96);
      this.groupBox2.TabIndex = 32;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Drop Shadows";
      // 
      // radioDropShadowAlways
      // 
      this.radioDropShadowAlways.Location = new System.Drawing.Point(8, 72);
      this.radioDropShadowAlways.Name = "radioDropShadowAlways";
      this.radioDropShadowAlways.Size = new System.Drawing.Size(72, 22);
      this.radioDropShadowAlways.TabIndex = 2;
      this.radioDropShadowAlways.Text = "Always";
      // 
      // radioDropShadowNotWhileZoom
      // 
      this.radioDropShadowNotWhileZoom.Checked = true;
      this.radioDropShadowNotWhileZoom.Location = new System.Drawing.Point(8, 44);
      this.radioDropShadowNotWhileZoom.Name = "radioDropShadowNotWhileZoom";
      this.radioDropShadowNotWhileZoom.Size = new System.Drawing.Size(118, 24);
      this.radioDropShadowNotWhileZoom.TabIndex = 1;
      this.radioDropShadowNotWhileZoom.TabStop = true;
      this.radioDropShadowNotWhileZoom.Text = "Not While Zooming";
      // 
      // radioDropShadowNever
      // 
      this.radioDropShadowNever.Location = new System.Drawing.Point(8, 16);
      this.radioDropShadowNever.Name = "radioDropShadowNever";
      this.radioDropShadowNever.Size = new System.Drawing.Size(72, 24);
      this.radioDropShadowNever.TabIndex = 0;
      this.radioDropShadowNever.Text = "Never";
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.labelImageSpacing);
      this.groupBox3.Controls.Add(this.label6);
      this.groupBox3.Controls.Add(this.label7);
      this.groupBox3.Controls.Add(this.labelGroupSpacing);
      this.groupBox3.Controls.Add(this.label4);
      this.groupBox3.Controls.Add(this.label2);
      this.groupBox3.Controls.Add(this.sliderImageSpacing);
      this.groupBox3.Controls.Add(this.label3);
      this.groupBox3.Controls.Add(this.label1);
      this.groupBox3.Controls.Add(this.sliderGroupSpacing);
      this.groupBox3.Location = new System.Drawing.Point(8, 0);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(224, 96);
      this.groupBox3.TabIndex = 31;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Spacing";
      // 
      // labelImageSpacing
      // 
      this.labelImageSpacing.AutoSize = true;
      this.labelImageSpacing.Location = new System.Drawing.Point(160, 48);
      this.labelImageSpacing.Name = "labelImageSpacing";
      this.labelImageSpacing.Size = new System.Drawing.Size(10, 16);
      this.labelImageSpacing.TabIndex = 39;
      this.labelImageSpacing.Text = "0";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(200, 64);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(17, 16);
      this.label6.TabIndex = 38;
      this.label6.Text = "50";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(104, 64);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(10, 16);
      this.label7.TabIndex = 37;
      this.label7.Text = "1";
      // 
      // labelGroupSpacing
      // 
      this.labelGroupSpacing.AutoSize = true;
      this.labelGroupSpacing.Location = new System.Drawing.Point(160, 16);
      this.labelGroupSpacing.Name = "labelGroupSpacing";
      this.labelGroupSpacing.Size = new System.Drawing.Size(10, 16);
      this.labelGroupSpacing.TabIndex = 36;
      this.labelGroupSpacing.Text = "0";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(200, 32);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(17, 16);
      this.label4.TabIndex = 35;
      this.label4.Text = "30";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(104, 32);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(10, 16);
      this.label2.TabIndex = 34;
      this.label2.Text = "1";
      // 
      // sliderImageSpacing
      // 
      this.sliderImageSpacing.Location = new System.Drawing.Point(120, 64);
      this.sliderImageSpacing.Maximum = 50;
      this.sliderImageSpacing.Minimum = 1;
      this.sliderImageSpacing.Name = "sliderImageSpacing";
      this.sliderImageSpacing.Size = new System.Drawing.Size(80, 16);
      this.sliderImageSpacing.Style = SharpLibrary.WinControls.SliderStyle.Normal;
      this.sliderImageSpacing.TabIndex = 33;
      this.sliderImageSpacing.Text = "imageSpacingSlider";
      this.sliderImageSpacing.Value = 10;
      this.sliderImageSpacing.ValueChange += new System.EventHandler(this.sliderImageSpacing_ValueChange);
      // 
      // label3
      // 
      this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label3.Location = new System.Drawing.Point(8, 64);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(104, 23);
      this.label3.TabIndex = 26;
      this.label3.Text = "Image Spacing:";
      // 
      // label1
      // 
      this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label1.Location = new System.Drawing.Point(8, 32);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(96, 23);
      this.label1.TabIndex = 24;
      this.label1.Text = "Group Spacing:";
      // 
      // sliderGroupSpacing
      // 
      this.sliderGroupSpacing.Location = new System.Drawing.Point(120, 32);
      this.sliderGroupSpacing.Maximum = 30;
      this.sliderGroupSpacing.Minimum = 1;
      this.sliderGroupSpacing.Name = "sliderGroupSpacing";
      this.sliderGroupSpacing.Size = new System.Drawing.Size(80, 16);
      this.sliderGroupSpacing.Style = SharpLibrary.WinControls.SliderStyle.Normal;
      this.sliderGroupSpacing.TabIndex = 32;
      this.sliderGroupSpacing.Text = "groupSpacingSlider";
      this.sliderGroupSpacing.Value = 10;
      this.sliderGroupSpacing.ValueChange += new System.EventHandler(this.sliderGroupSpacing_ValueChange);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.checkBullet);
      this.groupBox1.Controls.Add(this.checkLabel);
      this.groupBox1.Controls.Add(this.checkCaption);
      this.groupBox1.Controls.Add(this.checkNumberOfLabel);
      this.groupBox1.Controls.Add(this.checkFrame);
      this.groupBox1.Location = new System.Drawing.Point(8, 104);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(128, 136);
      this.groupBox1.TabIndex = 27;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Thumbnail Display";
      // 
      // checkBullet
      // 
      this.checkBullet.Checked = true;
      this.checkBullet.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBullet.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkBullet.Location = new System.Drawing.Point(8, 64);
      this.checkBullet.Name = "checkBullet";
      this.checkBullet.Size = new System.Drawing.Size(64, 24);
      this.checkBullet.TabIndex = 7;
      this.checkBullet.Text = "Bullets";
      // 
      // checkLabel
      // 
      this.checkLabel.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.checkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkLabel.Location = new System.Drawing.Point(8, 88);
      this.checkLabel.Name = "checkLabel";
      this.checkLabel.Size = new System.Drawing.Size(64, 16);
      this.checkLabel.TabIndex = 8;
      this.checkLabel.Text = "Labels";
      // 
      // checkCaption
      // 
      this.checkCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkCaption.Location = new System.Drawing.Point(8, 40);
      this.checkCaption.Name = "checkCaption";
      this.checkCaption.Size = new System.Drawing.Size(72, 24);
      this.checkCaption.TabIndex = 6;
      this.checkCaption.Text = "Captions";
      // 
      // checkNumberOfLabel
      // 
      this.checkNumberOfLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkNumberOfLabel.Location = new System.Drawing.Point(8, 104);
      this.checkNumberOfLabel.Name = "checkNumberOfLabel";
      this.checkNumberOfLabel.Size = new System.Drawing.Size(114, 32);
      this.checkNumberOfLabel.TabIndex = 3;
      this.checkNumberOfLabel.Text = "Numbers of labels";
      // 
      // checkFrame
      // 
      this.checkFrame.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.checkFrame.Location = new System.Drawing.Point(8, 16);
      this.checkFrame.Name = "checkFrame";
      this.checkFrame.Size = new System.Drawing.Size(64, 24);
      this.checkFrame.TabIndex = 4;
      this.checkFrame.Text = "Frame";
      // 
      // tabPage1
      // 
      this.tabPage1.BackColor = System.Drawing.SystemColors.Info;
      this.tabPage1.Controls.Add(this.textBoxExclusion);
      this.tabPage1.Controls.Add(this.label5);
      this.tabPage1.DockPadding.All = 10;
      this.tabPage1.Location = new System.Drawing.Point(4, 22);
      this.tabPage1.Name = "tabPage1";
      this.tabPage1.Size = new System.Drawing.Size(406, 286);
      this.tabPage1.TabIndex = 2;
      this.tabPage1.Text = "Exclusions";
      // 
      // textBoxExclusion
      // 
      this.textBoxExclusion.AcceptsReturn = true;
      this.textBoxExclusion.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBoxExclusion.Location = new System.Drawing.Point(10, 69);
      this.textBoxExclusion.Multiline = true;
      this.textBoxExclusion.Name = "textBoxExclusion";
      this.textBoxExclusion.Size = new System.Drawing.Size(386, 207);
      this.textBoxExclusion.TabIndex = 1;
      this.textBoxExclusion.Text = "";
      this.textBoxExclusion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxExclusion_KeyDown);
      // 
      // label5
      // 
      this.label5.Dock = System.Windows.Forms.DockStyle.Top;
      this.label5.Location = new System.Drawing.Point(10, 10);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(386, 59);
      this.label5.TabIndex = 0;
      this.label5.Text = "All folders and images containing the following (case sensitive) strings will be " +
        "ignored by PhotoMesa, and will not be loaded even if you explicitly navigate to " +
        "a folder containing this string and try to update that foloder.";
      // 
      // buttonOK
      // 
      this.buttonOK.Dock = System.Windows.Forms.DockStyle.Left;
      this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonOK.Location = new System.Drawing.Point(1, 1);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(131, 28);
      this.buttonOK.TabIndex = 1;
      this.buttonOK.Text = "OK";
      this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonCancel.Location = new System.Drawing.Point(132, 1);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(148, 28);
      this.buttonCancel.TabIndex = 2;
      this.buttonCancel.Text = "Cancel";
      // 
      // buttonApply
      // 
      this.buttonApply.Dock = System.Windows.Forms.DockStyle.Right;
      this.buttonApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonApply.Location = new System.Drawing.Point(280, 1);
      this.buttonApply.Name = "buttonApply";
      this.buttonApply.Size = new System.Drawing.Size(133, 28);
      this.buttonApply.TabIndex = 3;
      this.buttonApply.Text = "Apply";
      this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.buttonCancel);
      this.panel1.Controls.Add(this.buttonOK);
      this.panel1.Controls.Add(this.buttonApply);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel1.DockPadding.All = 1;
      this.panel1.Location = new System.Drawing.Point(0, 313);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(414, 30);
      this.panel1.TabIndex = 4;
      // 
      // FrmProperty
      // 
      this.AcceptButton = this.buttonOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(414, 343);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.tabControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FrmProperty";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Properties";
      this.Activated += new System.EventHandler(this.FrmProperty_Activated);
      this.tabControl1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      this.groupBox8.ResumeLayout(false);
      this.groupBox7.ResumeLayout(false);
      this.groupBox4.ResumeLayout(false);
      this.groupBox6.ResumeLayout(false);
      this.groupBox5.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// The fields are updated here, but nothing is pushed to the main window. Only Apply calls
    /// UpdateWindowState.
    /// </summary>
    private void buttonOK_Click(object sender, System.EventArgs e)
    {
      UpdateProperty();
      // When the form is shown modally, setting DialogResult closes it and returns OK to the
      // caller.
      DialogResult = DialogResult.OK;
    }

    /// <summary>
    /// Copies every control into its public field and does no range checks. The sliders already
    /// bound the spacing values, and only the threshold is parsed from text.
    /// </summary>
    private void UpdateProperty()
    {
      ThumbnailBullet = checkBullet.Checked;
      ThumbnailCaption = checkCaption.Checked;
      // If no radio button is checked, the previous ThumbnailDropShadowStyle is kept.
      if (radioDropShadowNever.Checked)
      {
        ThumbnailDropShadowStyle = (int)PMControl.DropShadowStyles.Never;
      }
      else
        if (radioDropShadowNotWhileZoom.Checked)
      {
        ThumbnailDropShadowStyle = (int)PMControl.DropShadowStyles.NotWhileZooming;
      }
      else
        if (radioDropShadowAlways.Checked)
      {
        ThumbnailDropShadowStyle = (int)PMControl.DropShadowStyles.Always;
      }
      ThumbnailFrame = checkFrame.Checked;
      // Both values come from the sliders, so they stay within the designer ranges: 1..30 for
      // group spacing and 1..50 for image spacing.
      ThumbnailGroupSpacing = sliderGroupSpacing.Value;
      ThumbnailImageSpacing = sliderImageSpacing.Value;
      ThumbnailLabel = checkLabel.Checked;
      ThumbnailNumberofLabel = checkNumberOfLabel.Checked;
      // The two group-label radios share a group box, so false here means Most Detailed Level is
      // selected.
      ThumbnailGroupFullPath = radioThumbnailFullPath.Checked;
      NavigationIndicatorShowTips = checkShowTips.Checked;
      // An unchecked box, or a threshold that is not a whole number, stores 0. Activated treats
      // any value of 0 or less as "off", so 0 must keep meaning disabled.
      int threshold;
      // TryParse also accepts a negative number such as "-5", and that value is stored as it is.
      // Activated then shows it as unchecked because it is not greater than 0.
      ShowRepresentativeThreshold = checkBoxShowRepresentativePhoto.Checked && int.TryParse(textBoxThreshold.Text, out threshold) ? threshold : 0;
      // Title encoding: both boxes unchecked sets ThumbnailTitle false and leaves
      // ThumbnailTitleStyle as it was. Otherwise the style is 0 for file name, 1 for date and 2
      // for both.
      ThumbnailTitle = true;
      if (!checkBoxFileName.Checked && !checkBoxDate.Checked)
      {
        ThumbnailTitle = false;
      }
      else if (checkBoxFileName.Checked && !checkBoxDate.Checked)
      {
        ThumbnailTitleStyle = 0;
      }
      else if (!checkBoxFileName.Checked && checkBoxDate.Checked)
      {
        ThumbnailTitleStyle = 1;
      }
      else if (checkBoxFileName.Checked && checkBoxDate.Checked)
      {
        ThumbnailTitleStyle = 2;
      }
      // When the image box was unchecked through the UI, its handler has already cleared the three
      // text boxes, so they read false here.
      ThumbnailPreview = checkBoxPreviewImage.Checked;
      ThumbnailPreviewTextDate = checkPreviewTextDate.Checked;
      ThumbnailPreviewTextFileName = checkPreviewTextFileName.Checked;
      ThumbnailPreviewTextResolution = checkPreviewTextResolution.Checked;

      // Splitting on '\r' and '\n' separately leaves an empty entry between each pair. For
      // example, "a\r\nb" gives "a", "", "b", and the empty entry is dropped, so Exclusions holds
      // "a" and "b".
      char[] splitter = new char[] {'\r', '\n'};
      // Empty text gives null rather than an empty list. Text holding only line breaks gives an
      // empty list.
      if (textBoxExclusion.Text != "")
      {
        // A new list replaces the reference, so the list Initialize took from the window state is
        // not modified here.
        Exclusions = new ArrayList();
        string[] lines = textBoxExclusion.Text.Split(splitter);
        foreach (string line in lines)
        {
          if (line != "")
          {
            Exclusions.Add(line);
          }
        }
      }
      else
      {
        // A null list still reaches the window state if the box was edited, as UpdateWindowState
        // copies the reference without checking it.
        Exclusions = null;
      }
    }

    /// <summary>
    /// The controls are loaded from the fields on the first activation after Initialize only, so
    /// edits not yet applied survive switching to another window and back.
    /// </summary>
    private void FrmProperty_Activated(object sender, System.EventArgs e)
    {
      // The guard keeps later activations from overwriting edits the user has not yet applied.
      if (filled)
      {
        return;
      }
      filled = true;
      checkBullet.Checked = ThumbnailBullet;
      checkCaption.Checked = ThumbnailCaption;
      checkFrame.Checked = ThumbnailFrame;
      checkLabel.Checked = ThumbnailLabel;
      checkNumberOfLabel.Checked = ThumbnailNumberofLabel;

      // The preview image box must be set before the three text boxes. Its CheckedChanged handler
      // clears them when it goes unchecked, and would wipe values assigned earlier.
      checkBoxPreviewImage.Checked = ThumbnailPreview;
      checkPreviewTextDate.Checked = ThumbnailPreviewTextDate;
      checkPreviewTextFileName.Checked = ThumbnailPreviewTextFileName;
      checkPreviewTextResolution.Checked = ThumbnailPreviewTextResolution;

      checkShowTips.Checked = this.NavigationIndicatorShowTips;

      // When the feature is off, the threshold box keeps its previous text.
      if (ShowRepresentativeThreshold > 0)
      {
        checkBoxShowRepresentativePhoto.Checked = true;
        this.textBoxThreshold.Text = ShowRepresentativeThreshold.ToString();
      }
      else
      {
        checkBoxShowRepresentativePhoto.Checked = false;
      }

      // The labels are also set directly, so they match the loaded values without depending on the
      // slider handlers.
      sliderGroupSpacing.Value = ThumbnailGroupSpacing;
      sliderImageSpacing.Value = ThumbnailImageSpacing;
      labelGroupSpacing.Text = ThumbnailGroupSpacing.ToString();
      labelImageSpacing.Text = ThumbnailImageSpacing.ToString();
      // A style outside 0..2 leaves the radio buttons as they were.
      if (ThumbnailDropShadowStyle == (int)PMControl.DropShadowStyles.Never)
      {
        radioDropShadowNever.Checked = true;
      }
      else
				if (ThumbnailDropShadowStyle == (int)PMControl.DropShadowStyles.NotWhileZooming)
      {
        radioDropShadowNotWhileZoom.Checked = true;
      }
      else
        if (ThumbnailDropShadowStyle == (int)PMControl.DropShadowStyles.Always)
      {
        radioDropShadowAlways.Checked = true;
      }
      if (ThumbnailGroupFullPath)
      {
        radioThumbnailFullPath.Checked = true;
      }
      else
      {
        radioThumbnailDetailedLevel.Checked = true;
      }

      // A style other than 0, 1 or 2 leaves both title boxes in their designer or previous state.
      switch (ThumbnailTitleStyle)
      {
        case 0:
          this.checkBoxFileName.Checked = true;
          this.checkBoxDate.Checked = false;
          break;
        case 1:
          this.checkBoxFileName.Checked =false;
          this.checkBoxDate.Checked = true;
          break;
        case 2:
          this.checkBoxFileName.Checked = true;
          this.checkBoxDate.Checked = true;
          break;
      }

      // This must come after the switch so that a disabled title overrides any style.
      if (ThumbnailTitle == false)
      {
        this.checkBoxFileName.Checked =false;
        this.checkBoxDate.Checked = false;
      }

      // Clearing first means a null list shows an empty box.
      textBoxExclusion.Text = "";
      if (Exclusions != null)
      {
        // Each entry gets a trailing "\r\n". UpdateProperty drops the empty pieces this produces,
        // so the list survives a round trip.
        string excl = "";
        foreach (string s in Exclusions)
        {
          excl = excl + s + "\r\n";
        }
        textBoxExclusion.Text = excl;
      }
      // Assigning Text from code would otherwise count as an edit. UpdateWindowState tests
      // Modified, so without this reset every Apply would push the exclusion list.
      textBoxExclusion.Modified = false;
    }

    /// <summary>
    /// Call this before showing the dialog, because Activated reads only these fields. Exclusions
    /// shares the state's list reference.
    /// </summary>
    public void Initialize(NeoPhotoMesaState windowstate)
    {
      ThumbnailBullet = windowstate.ThumbnailBullet;
      ThumbnailCaption = windowstate.ThumbnailCaption;
      ThumbnailDropShadowStyle = windowstate.ThumbnailDropShadowStyle;
      ThumbnailFrame = windowstate.ThumbnailFrame;
      ThumbnailGroupSpacing = windowstate.ThumbnailGroupSpacing;
      ThumbnailImageSpacing = windowstate.ThumbnailImageSpacing;
      ThumbnailLabel = windowstate.ThumbnailLabel;
      ThumbnailNumberofLabel = windowstate.ThumbnailNumberOfLabel;
      ThumbnailPreview = windowstate.ThumbnailPreview;
      ThumbnailPreviewTextDate = windowstate.ThumbnailPreviewTextDate;
      ThumbnailPreviewTextFileName = windowstate.ThumbnailPreviewTextFileName;
      ThumbnailPreviewTextResolution = windowstate.ThumbnailPreviewTextResolution;
      ThumbnailTitle = windowstate.ThumbnailTitle;
      ThumbnailGroupFullPath = windowstate.ThumbnailGroupFullPath;
      NavigationIndicatorShowTips = windowstate.NavigationIndicatorShowTips;
      ShowRepresentativeThreshold = windowstate.ShowRepresentativeThreshold;

      ThumbnailTitleStyle = windowstate.ThumbnailTitleStyle;

      // Both this dialog and the state now hold the same list object until UpdateProperty replaces
      // the field with a new list or null.
      Exclusions = windowstate.Exclusions;

      // The exclusion list is written back only when its box has been edited after this call.
      exclusionchanged = false;
      // Clearing filled makes the next Activated reload the controls from these fresh values, even
      // if the same form instance was shown before.
      filled = false;
    }

    /// <summary>
    /// Copies each changed setting into windowstate and ORs its Globals bit into the result. A
    /// return of 0 means nothing differed.
    /// </summary>
    public uint UpdateWindowState(NeoPhotoMesaState windowstate)
    {
      // Each Globals constant is ORed in at most once. For example, a changed frame setting and a
      // changed image spacing give Globals.ThumbnailFrame | Globals.ThumbnailImageSpacing.
      uint refreshmask = 0;

      if (windowstate.ThumbnailBullet != ThumbnailBullet)
      {
        windowstate.ThumbnailBullet = ThumbnailBullet;
        refreshmask |= Globals.ThumbnailBullet;
      }

      if (windowstate.ThumbnailCaption != ThumbnailCaption)
      {
        windowstate.ThumbnailCaption = ThumbnailCaption;
        refreshmask |= Globals.ThumbnailCaption;
      }

      if (windowstate.ThumbnailDropShadowStyle != ThumbnailDropShadowStyle)
      {
        windowstate.ThumbnailDropShadowStyle = ThumbnailDropShadowStyle;
        refreshmask |= Globals.ThumbnailDropShadowStyle;
      }

      if (windowstate.ThumbnailFrame != ThumbnailFrame)
      {
        windowstate.ThumbnailFrame = ThumbnailFrame;
        refreshmask |= Globals.ThumbnailFrame;
      }

      if (windowstate.ThumbnailGroupSpacing != ThumbnailGroupSpacing)
      {
        windowstate.ThumbnailGroupSpacing = ThumbnailGroupSpacing;
        refreshmask |= Globals.ThumbnailGroupSpacing;
      }

      if (windowstate.ThumbnailImageSpacing != ThumbnailImageSpacing)
      {
        windowstate.ThumbnailImageSpacing = ThumbnailImageSpacing;
        refreshmask |= Globals.ThumbnailImageSpacing;
      }

      if (windowstate.ThumbnailLabel != ThumbnailLabel)
      {
        windowstate.ThumbnailLabel = ThumbnailLabel;
        refreshmask |= Globals.ThumbnailLabel;
      }

      if (windowstate.ThumbnailNumberOfLabel != ThumbnailNumberofLabel)
      {
        windowstate.ThumbnailNumberOfLabel = ThumbnailNumberofLabel;
        refreshmask |= Globals.ThumbnailNumberOfLabel;
      }

      if (windowstate.ThumbnailPreview != ThumbnailPreview)
      {
        windowstate.ThumbnailPreview = ThumbnailPreview;
        refreshmask |= Globals.ThumbnailPreView;
      }

      // The three preview text flags share one refresh bit, so all three are copied when any one
      // differs.
      if (windowstate.ThumbnailPreviewTextDate != ThumbnailPreviewTextDate ||
        windowstate.ThumbnailPreviewTextFileName != ThumbnailPreviewTextFileName ||
        windowstate.ThumbnailPreviewTextResolution != ThumbnailPreviewTextResolution)
      {
        windowstate.ThumbnailPreviewTextDate = ThumbnailPreviewTextDate;
        windowstate.ThumbnailPreviewTextFileName = ThumbnailPreviewTextFileName;
        windowstate.ThumbnailPreviewTextResolution = ThumbnailPreviewTextResolution;
        refreshmask |= Globals.ThumbnailPreviewText;
      }

      // Title and title style have separate bits. Turning titles on with a new style sets both,
      // while turning titles off changes only ThumbnailTitle, because UpdateProperty keeps the old
      // style.
      if (windowstate.ThumbnailTitle != ThumbnailTitle)
      {
        windowstate.ThumbnailTitle = ThumbnailTitle;
        refreshmask |= Globals.ThumbnailTitle;
      }

      if (windowstate.ThumbnailGroupFullPath != ThumbnailGroupFullPath)
      {
        windowstate.ThumbnailGroupFullPath = ThumbnailGroupFullPath;
        refreshmask |= Globals.ThumbnailGroupFullPath;
      }

      if (windowstate.ThumbnailTitleStyle != ThumbnailTitleStyle)
      {
        windowstate.ThumbnailTitleStyle = ThumbnailTitleStyle;
        refreshmask |= Globals.ThumbnailTitleStyle;
      }
   

      // The lists are not compared. Only a key press or an edit in the box decides whether the
      // new list is pushed.
      if (exclusionchanged || textBoxExclusion.Modified)
      {
        // Only the reference is copied. After this the state holds the list built by the last
        // UpdateProperty, or null.
        windowstate.Exclusions = Exclusions;
        refreshmask |= Globals.ChangeExclusions;
      }

      if (windowstate.NavigationIndicatorShowTips != NavigationIndicatorShowTips)
      {
        windowstate.NavigationIndicatorShowTips = NavigationIndicatorShowTips;
        refreshmask |= Globals.ShowTips;
      }

      if (windowstate.ShowRepresentativeThreshold != ShowRepresentativeThreshold)
      {
        windowstate.ShowRepresentativeThreshold = ShowRepresentativeThreshold;
        refreshmask |= Globals.ShowRepresentativeThreshold;
      }

      return refreshmask;
    }

    /// <summary>
    /// The public fields below are the dialog's working copy of the settings and carry them between
    /// Initialize, Activated, UpdateProperty and UpdateWindowState.
    /// </summary>
    public bool ThumbnailBullet;
    public bool ThumbnailCaption;

    // 0 is never
    // 1 is if not zooming
    // 2 is always
    public int ThumbnailDropShadowStyle;
    public bool ThumbnailFrame;
    public int ThumbnailGroupSpacing;
    public int ThumbnailImageSpacing;
    public bool ThumbnailLabel;
    public bool ThumbnailNumberofLabel;
    public bool ThumbnailPreview;
    public bool ThumbnailPreviewTextDate;
    public bool ThumbnailPreviewTextFileName;
    public bool ThumbnailPreviewTextResolution;
    public bool ThumbnailTitle;
    public bool ThumbnailGroupFullPath;
    public bool NavigationIndicatorShowTips;
    /// <summary>
    /// Values of 0 or less mean the representative-photo switch is off, and a positive value is the
    /// photo count that triggers it.
    /// </summary>
    public int ShowRepresentativeThreshold;

    /// <summary>
    /// 0 is file name, 1 is date, 2 is both. The value is only shown when ThumbnailTitle is true.
    /// </summary>
    public int ThumbnailTitleStyle;
    /// <summary>
    /// Initialize replaces this starting empty list with the state's list, and UpdateProperty may
    /// set it to null.
    /// </summary>
    public ArrayList Exclusions = new ArrayList();
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.CheckBox checkBoxDate;
    private System.Windows.Forms.CheckBox checkBoxFileName;
    private System.Windows.Forms.CheckBox checkBoxPreviewImage;
    private System.Windows.Forms.CheckBox checkPreviewTextFileName;
    private System.Windows.Forms.CheckBox checkPreviewTextDate;
    private System.Windows.Forms.CheckBox checkPreviewTextResolution;
    private System.Windows.Forms.TabPage tabPage1;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.TextBox textBoxExclusion;
    private System.Windows.Forms.GroupBox groupBox7;
    private System.Windows.Forms.CheckBox checkShowTips;
    private System.Windows.Forms.GroupBox groupBox8;
    private System.Windows.Forms.CheckBox checkBoxShowRepresentativePhoto;
    private System.Windows.Forms.TextBox textBoxThreshold;

    /// <summary>
    /// Keeps the number beside the slider in step while it is dragged. The value is saved only by
    /// UpdateProperty.
    /// </summary>
    private void sliderGroupSpacing_ValueChange(object sender, System.EventArgs e)
    {
      labelGroupSpacing.Text = sliderGroupSpacing.Value.ToString();
    }

    private void sliderImageSpacing_ValueChange(object sender, System.EventArgs e)
    {
      labelImageSpacing.Text = sliderImageSpacing.Value.ToString();
    }

    /// <summary>
    /// UpdateProperty must run first so UpdateWindowState compares the current control values. The
    /// dialog stays open.
    /// </summary>
    private void buttonApply_Click(object sender, System.EventArgs e)
    {
      UpdateProperty();
      Globals.MainWindow.UpdateThumbnailsState(UpdateWindowState(Globals.MainWindow.GetNeoPhotoMesaState()));
    }

    /// <summary>
    /// 必需的设计器变量。
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// 清理所有正在使用的资源。
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components stays null unless something adds to it, so normally only base.Dispose runs. The
      // check prevents a null dereference.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Creating the form only builds the controls. They keep their designer defaults until
    /// Initialize sets the fields and the form is activated.
    /// </summary>
    public FrmProperty()
    {
      //
      // Windows 窗体设计器支持所必需的
      //
      InitializeComponent();
    }
    
    /// <summary>
    /// Set by any key press in the exclusion box and cleared only by Initialize. After one edit,
    /// every later Apply pushes the list again until the dialog is reinitialized.
    /// </summary>
    private bool exclusionchanged = false;
    /// <summary>
    /// False until the first activation after Initialize, and then true until the next Initialize.
    /// </summary>
    private bool filled = false;

		/// <summary>
		/// Unchecking the image option clears and disables the text options. Checking it again only
		/// re-enables them and does not restore their earlier ticks.
		/// </summary>
		private void checkBoxPreviewImage_CheckedChanged(object sender, System.EventArgs e)
		{
			// This also fires when Activated loads a value that differs from the box's current
			// state. That is why Activated sets this box before the text boxes.
			if (checkBoxPreviewImage.Checked == false)
			{
				checkPreviewTextDate.Checked	= false;
				checkPreviewTextDate.Enabled	= false;

				checkPreviewTextFileName.Checked = false;
				checkPreviewTextFileName.Enabled = false;

				checkPreviewTextResolution.Checked = false;
				checkPreviewTextResolution.Enabled = false;
			}
			else
			{
				checkPreviewTextDate.Enabled		= true;
				checkPreviewTextFileName.Enabled	= true;
				checkPreviewTextResolution.Enabled	= true;
			}
		}

		/// <summary>
		/// Any key, including navigation keys, marks the list as changed.
		/// </summary>
		private void textBoxExclusion_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The list is not rebuilt here. UpdateProperty builds it from the text on OK or Apply.
			exclusionchanged = true;
		}

    /// <summary>
    /// The threshold can be edited only while the feature is enabled.
    /// </summary>
    private void checkBoxShowRepresentativePhoto_CheckedChanged(object sender, EventArgs e)
    {
      // This also runs when Activated unchecks the box for a threshold of 0 or less. The designer
      // leaves the box checked, so that change greys out the threshold text.
      if (checkBoxShowRepresentativePhoto.Checked == true)
      {
        textBoxThreshold.Enabled = true;
      }
      else
      {
        textBoxThreshold.Enabled = false;
      }
    }
  }
}
