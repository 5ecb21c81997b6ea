/*
 * Dialog for editing trade risk: an account balance, a risk percentage, the matching risk amount
 * in the given currency, and an entry order type. The constructor fills all four controls and
 * derives the amount as balance times percent over 100. Validated handlers keep percent and amount
 * in step: editing the percent or the balance recomputes the amount, and editing the amount
 * recomputes the percent. OK and Cancel set the dialog result, and the caller then reads GetRisk,
 * GetAccountSize and GetOrderType.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NinjaTrader.Cbi;

namespace NinjaTrader.Indicator
{

	public class RiskAsk : Form
	{

		private double	_accountsize;
		double			_riskpct;


		/// <summary>
		/// InitializeComponent must run first, since it creates the controls the following lines
		/// fill. Example: 25000 at 2 percent gives an amount of 500.
		/// </summary>
		public RiskAsk(double accountSize, double riskPCTValue, string Currency, EOrderType orderType)
		{
			this._accountsize = accountSize;

			_riskpct = riskPCTValue;
			
			InitializeComponent();

			this.accountBalance.Value	= (decimal)accountSize;
			this.riskPCT.Value			= (decimal)riskPCTValue;
			this.RiskUSD.Value			= (decimal)(riskPCTValue * accountSize/100);
			
			this.label_riskDLR.Text		= "Risk " + Currency;
			// The enum's numeric value is used as the list index, so EOrderType must stay in the
			// combo's item order.
			this.orderTypeSelect.SelectedIndex = (int)orderType;

		}

		private void RiskAsk_Load(object sender, EventArgs e)
		{

		}

		public EOrderType GetOrderType()
		{
			return (EOrderType)orderTypeSelect.SelectedIndex;
		}

		/// <summary>
		/// Returns the percentage, not the currency amount.
		/// </summary>
		public double GetRisk()
		{
			return (double)riskPCT.Value;
		}

		private double GetUSDRisk()
		{
			return (double)RiskUSD.Value;
		}

		private void riskPCT_Validated(object sender, EventArgs e)
		{
			// PCT changed, so change dollar amount
			riskPCT.Value = (decimal)GetRisk();
			// Example: a balance of 40000 at 1.5 percent gives 600.
			RiskUSD.Value = (decimal)(GetAccountSize() * GetRisk()/100);
			return;

		}

		private void RiskUSD_Validated(object sender, EventArgs e)
		{
			// USD changed, so change % amount
			RiskUSD.Value = (decimal)GetUSDRisk();
			// For example, 500 of 25000 gives 2%. A zero balance is skipped, since the division
			// would give infinity or NaN; the result is capped at the control's maximum.
			if (GetAccountSize() > 0)
				riskPCT.Value = Math.Min(riskPCT.Maximum, (decimal)(100 * GetUSDRisk()/GetAccountSize()));

		}

		public double GetAccountSize()
		{
			return (double) accountBalance.Value;
		}

		private void accountBalance_Validated(object sender, EventArgs e)
		{
			// A new balance keeps the percentage and recomputes the amount.
			riskPCT_Validated(sender,e);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label_riskDLR;
		private System.Windows.Forms.NumericUpDown riskPCT;
		private System.Windows.Forms.NumericUpDown RiskUSD;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.NumericUpDown accountBalance;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox orderTypeSelect;

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label_riskDLR = new System.Windows.Forms.Label();
			this.riskPCT = new System.Windows.Forms.NumericUpDown();
			this.RiskUSD = new System.Windows.Forms.NumericUpDown();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.accountBalance = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.orderTypeSelect = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.riskPCT)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.RiskUSD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.accountBalance)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(38, 69);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(39, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Risk %";
			// 
			// label_riskDLR
			// 
			this.label_riskDLR.AutoSize = true;
			this.label_riskDLR.Location = new System.Drawing.Point(38, 95);
			this.label_riskDLR.Name = "label_riskDLR";
			this.label_riskDLR.Size = new System.Drawing.Size(37, 13);
			this.label_riskDLR.TabIndex = 4;
			this.label_riskDLR.Text = "Risk $";
			// 
			// riskPCT
			// 
			this.riskPCT.DecimalPlaces = 4;
			this.riskPCT.Location = new System.Drawing.Point(161, 67);
			this.riskPCT.Name = "riskPCT";
			this.riskPCT.Size = new System.Drawing.Size(79, 20);
			this.riskPCT.TabIndex = 3;
			this.riskPCT.Validated += new System.EventHandler(this.riskPCT_Validated);
			// 
			// RiskUSD
			// 
			this.RiskUSD.Increment = new decimal(new int[] {
													100,
													0,
													0,
													0});
			this.RiskUSD.Location = new System.Drawing.Point(161, 93);
			this.RiskUSD.Maximum = new decimal(new int[] {
													9000000,
													0,
													0,
													0});
			this.RiskUSD.Name = "RiskUSD";
			this.RiskUSD.Size = new System.Drawing.Size(79, 20);
			this.RiskUSD.TabIndex = 5;
			this.RiskUSD.Validated += new System.EventHandler(this.RiskUSD_Validated);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(203, 196);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(78, 196);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// accountBalance
			// 
			this.accountBalance.Increment = new decimal(new int[] {
													100,
													0,
													0,
													0});
			this.accountBalance.Location = new System.Drawing.Point(161, 30);
			this.accountBalance.Maximum = new decimal(new int[] {
													900000000,
													0,
													0,
													0});
			this.accountBalance.Name = "accountBalance";
			this.accountBalance.Size = new System.Drawing.Size(79, 20);
			this.accountBalance.TabIndex = 1;
			this.accountBalance.Validated += new System.EventHandler(this.accountBalance_Validated);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(38, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(98, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Account Balance $";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(40, 135);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(60, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "Order Type";
			// 
			// orderTypeSelect
			// 
			this.orderTypeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.orderTypeSelect.FormattingEnabled = true;
			this.orderTypeSelect.Items.AddRange(new object[] {
				"MKT",
				"LMT",
				"STP",
				"STP LMT"});
			this.orderTypeSelect.Location = new System.Drawing.Point(161, 126);
			this.orderTypeSelect.Name = "orderTypeSelect";
			this.orderTypeSelect.Size = new System.Drawing.Size(79, 21);
			this.orderTypeSelect.TabIndex = 7;
			// 
			// RiskAsk
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(369, 234);
			this.Controls.Add(this.orderTypeSelect);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.accountBalance);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.RiskUSD);
			this.Controls.Add(this.label_riskDLR);
			this.Controls.Add(this.riskPCT);
			this.Controls.Add(this.label1);
			this.Name = "RiskAsk";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Edit Trade Parameters";
			this.Load += new System.EventHandler(this.RiskAsk_Load);
			((System.ComponentModel.ISupportInitialize)(this.riskPCT)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.RiskUSD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.accountBalance)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}

	/// <summary>
	/// Entry order type. The values are positions in the order-type menu and combo list: MKT, LMT, STP, STP LMT.
	/// </summary>
	public enum EOrderType
	{
		MKT,
		LMT,
		STP,
		STPLMT
	}
}
