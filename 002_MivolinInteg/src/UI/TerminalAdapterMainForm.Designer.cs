namespace Mivolin.Integ.UI
{
    using System.Windows.Forms;
    using Mivolin.Integ.UI.Controls;
    
    public partial class TerminalAdapterMainForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

         /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalAdapterMainForm));
            this._lblAmount = new System.Windows.Forms.Label();
            this._lblTransactionType = new System.Windows.Forms.Label();
            this._lblCurrentMessage = new System.Windows.Forms.Label();
            this._txtMessages = new Mivolin.Integ.UI.Controls.HiddenCaretTextBox();
            this._pnlCurrentMessage = new System.Windows.Forms.Panel();
            this._pnlPayWithAfterpay = new System.Windows.Forms.Panel();
            this._btnPayWithAfterpay = new System.Windows.Forms.Button();
            this._lblPayWithAfterpay = new System.Windows.Forms.Label();
            this._pnlQuestionIcon = new System.Windows.Forms.Panel();
            this._pnlAnswers = new System.Windows.Forms.FlowLayoutPanel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this._pnlServerInputErrorImage = new System.Windows.Forms.Panel();
            this._btnCancel = new System.Windows.Forms.Button();
            this._lblAmountAmount = new System.Windows.Forms.Label();
            this._lblCashout = new System.Windows.Forms.Label();
            this._lblCashoutAmount = new System.Windows.Forms.Label();
            this._lblTotal = new System.Windows.Forms.Label();
            this._lblTotalAmount = new System.Windows.Forms.Label();
            this.formPanel = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pnl_eftTransactionStatus = new System.Windows.Forms.Panel();
            this.pnlRefundSelection = new System.Windows.Forms.Panel();
            this.lbl_Or = new System.Windows.Forms.Label();
            this.lbl_HowWasTxnPaid = new System.Windows.Forms.Label();
            this.btn_RefundWithEft = new System.Windows.Forms.Button();
            this.btn_RefundWithAfterpay = new System.Windows.Forms.Button();
            this._pnlCurrentMessage.SuspendLayout();
            this._pnlPayWithAfterpay.SuspendLayout();
            this._pnlAnswers.SuspendLayout();
            this.formPanel.SuspendLayout();
            this.pnl_eftTransactionStatus.SuspendLayout();
            this.pnlRefundSelection.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblAmount
            // 
            this._lblAmount.AutoSize = true;
            this._lblAmount.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblAmount.Location = new System.Drawing.Point(21, 73);
            this._lblAmount.Name = "_lblAmount";
            this._lblAmount.Size = new System.Drawing.Size(76, 18);
            this._lblAmount.TabIndex = 0;
            this._lblAmount.Text = "Amount";
            // 
            // _lblTransactionType
            // 
            this._lblTransactionType.AutoSize = true;
            this._lblTransactionType.Font = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblTransactionType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblTransactionType.Location = new System.Drawing.Point(18, 21);
            this._lblTransactionType.Name = "_lblTransactionType";
            this._lblTransactionType.Size = new System.Drawing.Size(154, 32);
            this._lblTransactionType.TabIndex = 0;
            this._lblTransactionType.Text = "Purchase";
            // 
            // _lblCurrentMessage
            // 
            this._lblCurrentMessage.BackColor = System.Drawing.SystemColors.Window;
            this._lblCurrentMessage.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblCurrentMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblCurrentMessage.Location = new System.Drawing.Point(0, 0);
            this._lblCurrentMessage.Name = "_lblCurrentMessage";
            this._lblCurrentMessage.Size = new System.Drawing.Size(516, 71);
            this._lblCurrentMessage.TabIndex = 0;
            this._lblCurrentMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _txtMessages
            // 
            this._txtMessages.BackColor = System.Drawing.SystemColors.Window;
            this._txtMessages.Cursor = System.Windows.Forms.Cursors.Arrow;
            this._txtMessages.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._txtMessages.ForeColor = System.Drawing.Color.Gray;
            this._txtMessages.Location = new System.Drawing.Point(16, 183);
            this._txtMessages.Margin = new System.Windows.Forms.Padding(10);
            this._txtMessages.Multiline = true;
            this._txtMessages.Name = "_txtMessages";
            this._txtMessages.ReadOnly = true;
            this._txtMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._txtMessages.Size = new System.Drawing.Size(585, 87);
            this._txtMessages.TabIndex = 0;
            // 
            // _pnlCurrentMessage
            // 
            this._pnlCurrentMessage.BackColor = System.Drawing.SystemColors.Window;
            this._pnlCurrentMessage.Controls.Add(this._pnlPayWithAfterpay);
            this._pnlCurrentMessage.Controls.Add(this._pnlQuestionIcon);
            this._pnlCurrentMessage.Controls.Add(this._pnlAnswers);
            this._pnlCurrentMessage.Controls.Add(this._pnlServerInputErrorImage);
            this._pnlCurrentMessage.Controls.Add(this._lblCurrentMessage);
            this._pnlCurrentMessage.ForeColor = System.Drawing.Color.Black;
            this._pnlCurrentMessage.Location = new System.Drawing.Point(15, 15);
            this._pnlCurrentMessage.Name = "_pnlCurrentMessage";
            this._pnlCurrentMessage.Size = new System.Drawing.Size(585, 141);
            this._pnlCurrentMessage.TabIndex = 6;
            // 
            // _pnlPayWithAfterpay
            // 
            this._pnlPayWithAfterpay.Controls.Add(this._btnPayWithAfterpay);
            this._pnlPayWithAfterpay.Controls.Add(this._lblPayWithAfterpay);
            this._pnlPayWithAfterpay.Location = new System.Drawing.Point(385, 74);
            this._pnlPayWithAfterpay.Name = "_pnlPayWithAfterpay";
            this._pnlPayWithAfterpay.Size = new System.Drawing.Size(200, 67);
            this._pnlPayWithAfterpay.TabIndex = 18;
            this._pnlPayWithAfterpay.Visible = false;
            // 
            // _btnPayWithAfterpay
            // 
            this._btnPayWithAfterpay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this._btnPayWithAfterpay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_btnPayWithAfterpay.BackgroundImage")));
            this._btnPayWithAfterpay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._btnPayWithAfterpay.Location = new System.Drawing.Point(4, 14);
            this._btnPayWithAfterpay.Name = "_btnPayWithAfterpay";
            this._btnPayWithAfterpay.Size = new System.Drawing.Size(193, 48);
            this._btnPayWithAfterpay.TabIndex = 2;
            this._btnPayWithAfterpay.UseVisualStyleBackColor = true;
            this._btnPayWithAfterpay.Click += new System.EventHandler(this._btnPayWithAfterpay_Click);
            // 
            // _lblPayWithAfterpay
            // 
            this._lblPayWithAfterpay.AutoSize = true;
            this._lblPayWithAfterpay.Location = new System.Drawing.Point(3, 0);
            this._lblPayWithAfterpay.Name = "_lblPayWithAfterpay";
            this._lblPayWithAfterpay.Size = new System.Drawing.Size(50, 13);
            this._lblPayWithAfterpay.TabIndex = 0;
            this._lblPayWithAfterpay.Text = "Pay with:";
            // 
            // _pnlQuestionIcon
            // 
            this._pnlQuestionIcon.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._pnlQuestionIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_pnlQuestionIcon.BackgroundImage")));
            this._pnlQuestionIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._pnlQuestionIcon.Location = new System.Drawing.Point(519, 3);
            this._pnlQuestionIcon.Name = "_pnlQuestionIcon";
            this._pnlQuestionIcon.Size = new System.Drawing.Size(64, 64);
            this._pnlQuestionIcon.TabIndex = 15;
            this._pnlQuestionIcon.Visible = false;
            // 
            // _pnlAnswers
            // 
            this._pnlAnswers.BackColor = System.Drawing.SystemColors.Window;
            this._pnlAnswers.Controls.Add(this.button1);
            this._pnlAnswers.Controls.Add(this.button2);
            this._pnlAnswers.Location = new System.Drawing.Point(7, 77);
            this._pnlAnswers.Margin = new System.Windows.Forms.Padding(0);
            this._pnlAnswers.Name = "_pnlAnswers";
            this._pnlAnswers.Padding = new System.Windows.Forms.Padding(0, 7, 0, 7);
            this._pnlAnswers.Size = new System.Drawing.Size(509, 64);
            this._pnlAnswers.TabIndex = 13;
            this._pnlAnswers.Visible = false;
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.button1.Location = new System.Drawing.Point(0, 7);
            this.button1.Margin = new System.Windows.Forms.Padding(0, 0, 100, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 50);
            this.button1.TabIndex = 0;
            this.button1.Text = "YES";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.button2.Location = new System.Drawing.Point(200, 7);
            this.button2.Margin = new System.Windows.Forms.Padding(0, 0, 12, 0);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 50);
            this.button2.TabIndex = 0;
            this.button2.Text = "NO";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // _pnlServerInputErrorImage
            // 
            this._pnlServerInputErrorImage.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._pnlServerInputErrorImage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_pnlServerInputErrorImage.BackgroundImage")));
            this._pnlServerInputErrorImage.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this._pnlServerInputErrorImage.Location = new System.Drawing.Point(519, 3);
            this._pnlServerInputErrorImage.Name = "_pnlServerInputErrorImage";
            this._pnlServerInputErrorImage.Size = new System.Drawing.Size(64, 64);
            this._pnlServerInputErrorImage.TabIndex = 17;
            this._pnlServerInputErrorImage.Visible = false;
            // 
            // _btnCancel
            // 
            this._btnCancel.Enabled = false;
            this._btnCancel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._btnCancel.Location = new System.Drawing.Point(482, 432);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(127, 51);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.Text = "Cancel Transaction";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _lblAmountAmount
            // 
            this._lblAmountAmount.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Right))));
            this._lblAmountAmount.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblAmountAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblAmountAmount.Location = new System.Drawing.Point(123, 73);
            this._lblAmountAmount.Name = "_lblAmountAmount";
            this._lblAmountAmount.Size = new System.Drawing.Size(126, 18);
            this._lblAmountAmount.TabIndex = 12;
            this._lblAmountAmount.Text = "$0.00";
            this._lblAmountAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblCashout
            // 
            this._lblCashout.AutoSize = true;
            this._lblCashout.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblCashout.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblCashout.Location = new System.Drawing.Point(21, 91);
            this._lblCashout.Name = "_lblCashout";
            this._lblCashout.Size = new System.Drawing.Size(80, 18);
            this._lblCashout.TabIndex = 0;
            this._lblCashout.Text = "Cashout";
            // 
            // _lblCashoutAmount
            // 
            this._lblCashoutAmount.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Right))));
            this._lblCashoutAmount.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblCashoutAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblCashoutAmount.Location = new System.Drawing.Point(126, 91);
            this._lblCashoutAmount.Name = "_lblCashoutAmount";
            this._lblCashoutAmount.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lblCashoutAmount.Size = new System.Drawing.Size(123, 18);
            this._lblCashoutAmount.TabIndex = 12;
            this._lblCashoutAmount.Text = "$0.00";
            this._lblCashoutAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _lblTotal
            // 
            this._lblTotal.AutoSize = true;
            this._lblTotal.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblTotal.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblTotal.Location = new System.Drawing.Point(21, 123);
            this._lblTotal.Name = "_lblTotal";
            this._lblTotal.Size = new System.Drawing.Size(53, 18);
            this._lblTotal.TabIndex = 0;
            this._lblTotal.Text = "Total";
            // 
            // _lblTotalAmount
            // 
            this._lblTotalAmount.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Right))));
            this._lblTotalAmount.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblTotalAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this._lblTotalAmount.Location = new System.Drawing.Point(129, 123);
            this._lblTotalAmount.Name = "_lblTotalAmount";
            this._lblTotalAmount.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lblTotalAmount.Size = new System.Drawing.Size(120, 18);
            this._lblTotalAmount.TabIndex = 12;
            this._lblTotalAmount.Text = "$0.00";
            this._lblTotalAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // formPanel
            // 
            this.formPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.formPanel.Controls.Add(this._lblTotalAmount);
            this.formPanel.Controls.Add(this._lblCashoutAmount);
            this.formPanel.Controls.Add(this._lblAmountAmount);
            this.formPanel.Controls.Add(this._lblTotal);
            this.formPanel.Controls.Add(this._lblCashout);
            this.formPanel.Controls.Add(this._lblAmount);
            this.formPanel.Controls.Add(this._btnCancel);
            this.formPanel.Controls.Add(this.panel3);
            this.formPanel.Controls.Add(this._lblTransactionType);
            this.formPanel.Controls.Add(this.pnl_eftTransactionStatus);
            this.formPanel.Location = new System.Drawing.Point(0, 0);
            this.formPanel.Name = "formPanel";
            this.formPanel.Size = new System.Drawing.Size(639, 514);
            this.formPanel.TabIndex = 13;
            // 
            // panel3
            // 
            this.panel3.BackgroundImage = global::Mivolin.Integ.UI.Properties.Resources.mivolin_logo_80_113;
            this.panel3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.panel3.Location = new System.Drawing.Point(529, 21);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(80, 113);
            this.panel3.TabIndex = 9;
            // 
            // pnl_eftTransactionStatus
            // 
            this.pnl_eftTransactionStatus.Controls.Add(this.pnlRefundSelection);
            this.pnl_eftTransactionStatus.Controls.Add(this._txtMessages);
            this.pnl_eftTransactionStatus.Controls.Add(this._pnlCurrentMessage);
            this.pnl_eftTransactionStatus.Location = new System.Drawing.Point(11, 146);
            this.pnl_eftTransactionStatus.Name = "pnl_eftTransactionStatus";
            this.pnl_eftTransactionStatus.Size = new System.Drawing.Size(615, 280);
            this.pnl_eftTransactionStatus.TabIndex = 13;
            // 
            // pnlRefundSelection
            // 
            this.pnlRefundSelection.Controls.Add(this.lbl_Or);
            this.pnlRefundSelection.Controls.Add(this.lbl_HowWasTxnPaid);
            this.pnlRefundSelection.Controls.Add(this.btn_RefundWithEft);
            this.pnlRefundSelection.Controls.Add(this.btn_RefundWithAfterpay);
            this.pnlRefundSelection.Location = new System.Drawing.Point(0, 0);
            this.pnlRefundSelection.Name = "pnlRefundSelection";
            this.pnlRefundSelection.Size = new System.Drawing.Size(615, 280);
            this.pnlRefundSelection.TabIndex = 14;
            this.pnlRefundSelection.Visible = false;
            // 
            // lbl_Or
            // 
            this.lbl_Or.AutoSize = true;
            this.lbl_Or.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Or.Location = new System.Drawing.Point(285, 138);
            this.lbl_Or.Name = "lbl_Or";
            this.lbl_Or.Size = new System.Drawing.Size(27, 18);
            this.lbl_Or.TabIndex = 6;
            this.lbl_Or.Text = "or";
            // 
            // lbl_HowWasTxnPaid
            // 
            this.lbl_HowWasTxnPaid.AutoSize = true;
            this.lbl_HowWasTxnPaid.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_HowWasTxnPaid.Location = new System.Drawing.Point(118, 33);
            this.lbl_HowWasTxnPaid.Name = "lbl_HowWasTxnPaid";
            this.lbl_HowWasTxnPaid.Size = new System.Drawing.Size(379, 18);
            this.lbl_HowWasTxnPaid.TabIndex = 5;
            this.lbl_HowWasTxnPaid.Text = "How was the original transaction paid for?";
            // 
            // btn_RefundWithEft
            // 
            this.btn_RefundWithEft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btn_RefundWithEft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_RefundWithEft.BackgroundImage")));
            this.btn_RefundWithEft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btn_RefundWithEft.Location = new System.Drawing.Point(204, 183);
            this.btn_RefundWithEft.Name = "btn_RefundWithEft";
            this.btn_RefundWithEft.Size = new System.Drawing.Size(193, 48);
            this.btn_RefundWithEft.TabIndex = 4;
            this.btn_RefundWithEft.UseVisualStyleBackColor = true;
            this.btn_RefundWithEft.Click += new System.EventHandler(this.btn_RefundWithEft_Click);
            // 
            // btn_RefundWithAfterpay
            // 
            this.btn_RefundWithAfterpay.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            this.btn_RefundWithAfterpay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btn_RefundWithAfterpay.BackgroundImage")));
            this.btn_RefundWithAfterpay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btn_RefundWithAfterpay.Location = new System.Drawing.Point(204, 71);
            this.btn_RefundWithAfterpay.Name = "btn_RefundWithAfterpay";
            this.btn_RefundWithAfterpay.Size = new System.Drawing.Size(193, 48);
            this.btn_RefundWithAfterpay.TabIndex = 3;
            this.btn_RefundWithAfterpay.UseVisualStyleBackColor = true;
            this.btn_RefundWithAfterpay.Click += new System.EventHandler(this.btn_RefundWithAfterpay_Click);
            // 
            // TerminalAdapterMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(639, 514);
            this.ControlBox = false;
            this.Controls.Add(this.formPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TerminalAdapterMainForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Mivolin Terminal Adapter";
            this._pnlCurrentMessage.ResumeLayout(false);
            this._pnlPayWithAfterpay.ResumeLayout(false);
            this._pnlPayWithAfterpay.PerformLayout();
            this._pnlAnswers.ResumeLayout(false);
            this.formPanel.ResumeLayout(false);
            this.formPanel.PerformLayout();
            this.pnl_eftTransactionStatus.ResumeLayout(false);
            this.pnl_eftTransactionStatus.PerformLayout();
            this.pnlRefundSelection.ResumeLayout(false);
            this.pnlRefundSelection.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label _lblAmount;
        private System.Windows.Forms.Label _lblTransactionType;
        private System.Windows.Forms.Label _lblCurrentMessage;
        private HiddenCaretTextBox _txtMessages;
        private System.Windows.Forms.Panel _pnlCurrentMessage;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.FlowLayoutPanel _pnlAnswers;
        private Label _lblAmountAmount;
        private Label _lblCashout;
        private Label _lblCashoutAmount;
        private Label _lblTotal;
        private Label _lblTotalAmount;
        private Panel formPanel;
        private Button button1;
        private Button button2;
        private Panel _pnlQuestionIcon;
        private Panel _pnlServerInputErrorImage;
        private Button _btnPayWithAfterpay;
        private Panel pnl_eftTransactionStatus;
        private Panel _pnlPayWithAfterpay;
        private Label _lblPayWithAfterpay;
        private Panel pnlRefundSelection;
        private Button btn_RefundWithAfterpay;
        private Button btn_RefundWithEft;
        private Label lbl_HowWasTxnPaid;
        private Label lbl_Or;
    }
}
