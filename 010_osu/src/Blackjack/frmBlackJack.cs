/*
 * Declares the control fields of the blackjack form and wraps part of them in internal virtual
 * properties through which the form's controls are read and assigned. Most wrappers only store and
 * return their backing field. The setters for btnDraw and btnFold also move the Click subscription
 * from the old button to the new one, so btnDraw_Click and btnFold_Click stay attached to
 * whichever button the property currently holds. Every setter shown is synchronized on the form
 * instance, and every wrapper is hidden from designer serialization and from the property grid.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Blackjack
{
	[DesignerGenerated()]
	public partial class frmBlackJack : System.Windows.Forms.Form
	{
		/// <summary>
		/// Component container held by the form; the shown code never reads or assigns it, so its
		/// lifetime is managed outside these members.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Backing fields from _grpCard1 down to _lblDealerCardNum2 are each wrapped by a property
		/// below whose name drops the leading underscore; code that goes through the property gets
		/// the same object as the field.
		/// </summary>
		private System.Windows.Forms.GroupBox _grpCard1;

		/// <summary>
		/// Assign through btnDraw rather than this field, because only the property setter moves
		/// the Click handler; writing the field directly leaves btnDraw_Click attached to the old
		/// button and not to the new one.
		/// </summary>
		private System.Windows.Forms.Button _btnDraw;

		/// <summary>
		/// Same rule as _btnDraw: assigning through btnFold keeps btnFold_Click attached to the
		/// current button, while a direct write to this field does not.
		/// </summary>
		private System.Windows.Forms.Button _btnFold;

		private System.Windows.Forms.Label _Label1;

		private System.Windows.Forms.GroupBox _grpCard2;

		private System.Windows.Forms.GroupBox _grpCard3;

		private System.Windows.Forms.GroupBox _grpCard4;

		private System.Windows.Forms.GroupBox _grpCard5;

		/// <summary>
		/// Dealer group boxes are declared from 5 down to 1, the reverse of the player boxes above;
		/// the order has no effect, because each one is reached by its own name.
		/// </summary>
		private System.Windows.Forms.GroupBox _grpDealerCard5;

		private System.Windows.Forms.GroupBox _grpDealerCard4;

		private System.Windows.Forms.GroupBox _grpDealerCard3;

		private System.Windows.Forms.GroupBox _grpDealerCard2;

		private System.Windows.Forms.GroupBox _grpDealerCard1;

		private System.Windows.Forms.Label _lblDealerCardNum1;

		private System.Windows.Forms.Label _Label11;

		private System.Windows.Forms.Label _Label12;

		/// <summary>
		/// Card-back picture boxes exist for positions 2 to 5 only; there is no _picCardBack1.
		/// </summary>
		private System.Windows.Forms.PictureBox _picCardBack5;

		private System.Windows.Forms.PictureBox _picCardBack4;

		private System.Windows.Forms.PictureBox _picCardBack3;

		private System.Windows.Forms.PictureBox _picCardBack2;

		/// <summary>
		/// Labels _lblTest1 to _lblTest5 have wrapper properties below; _lblTest6 to _lblTest10
		/// further down do not.
		/// </summary>
		private System.Windows.Forms.Label _lblTest1;

		private System.Windows.Forms.Label _lblTest2;

		private System.Windows.Forms.Label _lblTest3;

		private System.Windows.Forms.Label _lblTest4;

		private System.Windows.Forms.Label _lblTest5;

		private System.Windows.Forms.Label _lblDealerCardNum2;

		/// <summary>
		/// Picture boxes from here on have no wrapper property, so code in this class reaches them
		/// only through the fields themselves.
		/// </summary>
		private System.Windows.Forms.PictureBox _picDeal1CH;

		private System.Windows.Forms.PictureBox _picDeal1CD;

		private System.Windows.Forms.PictureBox _picDeal1CC;

		private System.Windows.Forms.PictureBox _picDeal1CS;

		private System.Windows.Forms.PictureBox _picDeal2CD;

		private System.Windows.Forms.PictureBox _picDeal2CS;

		private System.Windows.Forms.PictureBox _picDeal2CH;

		private System.Windows.Forms.PictureBox _picDeal2CC;

		private System.Windows.Forms.Label _lblDealerCardNum3;

		private System.Windows.Forms.PictureBox _picDeal3CC;

		private System.Windows.Forms.PictureBox _picDeal3CS;

		private System.Windows.Forms.PictureBox _picDeal3CH;

		private System.Windows.Forms.PictureBox _picDeal3CD;

		private System.Windows.Forms.PictureBox _picDeal5CC;

		private System.Windows.Forms.PictureBox _picDeal5CS;

		private System.Windows.Forms.Label _lblDealerCardNum5;

		private System.Windows.Forms.PictureBox _picDeal5CH;

		private System.Windows.Forms.PictureBox _picDeal5CD;

		private System.Windows.Forms.Label _lblDealerCardNum4;

		private System.Windows.Forms.PictureBox _picDeal4CC;

		private System.Windows.Forms.PictureBox _picDeal4CS;

		private System.Windows.Forms.PictureBox _picDeal4CH;

		private System.Windows.Forms.PictureBox _picDeal4CD;

		private System.Windows.Forms.Label _lblDealerMathCheck;

		private System.Windows.Forms.Label _lblPlayerMathCheck;

		private System.Windows.Forms.Label _lblDrawCounter;

		/// <summary>
		/// Player picture boxes follow the same four-per-position pattern as the dealer ones, but
		/// their suffixes are declared in a different order at each position.
		/// </summary>
		private System.Windows.Forms.PictureBox _picPlay1CS;

		private System.Windows.Forms.PictureBox _picPlay1CC;

		private System.Windows.Forms.PictureBox _picPlay1CD;

		private System.Windows.Forms.PictureBox _picPlay1CH;

		private System.Windows.Forms.Label _lblCard1Num;

		private System.Windows.Forms.Label _lblCard2Num;

		private System.Windows.Forms.PictureBox _picPlay2CC;

		private System.Windows.Forms.PictureBox _picPlay2CH;

		private System.Windows.Forms.PictureBox _picPlay2CS;

		private System.Windows.Forms.PictureBox _picPlay2CD;

		private System.Windows.Forms.Label _lblCard3Num;

		private System.Windows.Forms.PictureBox _picPlay3CC;

		private System.Windows.Forms.PictureBox _picPlay3CH;

		private System.Windows.Forms.PictureBox _picPlay3CD;

		private System.Windows.Forms.PictureBox _picPlay3CS;

		private System.Windows.Forms.Label _lblCard4Num;

		private System.Windows.Forms.PictureBox _picPlay4CC;

		private System.Windows.Forms.PictureBox _picPlay4CH;

		private System.Windows.Forms.PictureBox _picPlay4CS;

		private System.Windows.Forms.PictureBox _picPlay4CD;

		private System.Windows.Forms.Label _lblCard5Num;

		private System.Windows.Forms.PictureBox _picPlay5CC;

		private System.Windows.Forms.PictureBox _picPlay5CH;

		private System.Windows.Forms.PictureBox _picPlay5CD;

		private System.Windows.Forms.PictureBox _picPlay5CS;

		private System.Windows.Forms.Label _lblTestDealerBust;

		private System.Windows.Forms.Label _lblTest6;

		private System.Windows.Forms.Label _lblTest7;

		/// <summary>
		/// Two further buttons; unlike btnDraw and btnFold, they have no setter here that attaches
		/// a Click handler.
		/// </summary>
		private System.Windows.Forms.Button _btnDebug1;

		private System.Windows.Forms.Button _btnDebug2;

		private System.Windows.Forms.Label _Label2;

		private System.Windows.Forms.Label _lblTest8;

		private System.Windows.Forms.Label _lblTest9;

		private System.Windows.Forms.Label _lblTest10;

		/// <summary>
		/// Results panel and the labels and buttons after it are declared without wrapper
		/// properties.
		/// </summary>
		private System.Windows.Forms.Panel _pnlResults;

		private System.Windows.Forms.Label _lblPlayersPoints;

		private System.Windows.Forms.Label _lblDealersPoints;

		private System.Windows.Forms.Button _btnPlayAgain;

		private System.Windows.Forms.Button _btnExit;

		private System.Windows.Forms.Label _lblResults;

		private System.Windows.Forms.Label _lblDealerHad;

		private System.Windows.Forms.Label _lblYouHad;

		/// <summary>
		/// Extra fold and draw buttons, numbered 2 to 4 and 2 to 3; no property here wires their
		/// Click events.
		/// </summary>
		private System.Windows.Forms.Button _btnFold2;

		private System.Windows.Forms.Button _btnFold3;

		private System.Windows.Forms.Button _btnDraw2;

		private System.Windows.Forms.Button _btnDraw3;

		private System.Windows.Forms.Button _btnFold4;

		private System.Windows.Forms.Label _Label5;

		private System.Windows.Forms.Label _Label6;

		private System.Windows.Forms.Label _lblPlayersPointsBox;

		private System.Windows.Forms.Label _lblDealersPointsBox;

		private System.Windows.Forms.Label _lblFixCard3;

		private System.Windows.Forms.Label _Label3;

		/// <summary>
		/// Hidden serialization and Browsable(false) keep the designer from writing this property
		/// and keep it out of the property grid; the value is held only in the backing field.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpCard1
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpCard1;
			}
			// Synchronized on an instance member takes a lock on the form object for the whole
			// setter, so two threads setting wrappers on the same form run one after another.
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpCard1 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Button btnDraw
		{
			[DebuggerNonUserCode]
			get
			{
				return _btnDraw;
			}
			// Setter swaps the button and moves the Click subscription together; both steps happen
			// under the instance lock, so no other synchronized setter can run between the
			// unsubscribe and the subscribe.
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				// A fresh delegate still removes the earlier subscription, because delegates
				// compare equal when they have the same target object and the same method.
				EventHandler handler = new EventHandler(btnDraw_Click);
				// On the first assignment the old button is null, so nothing is unsubscribed.
				if (_btnDraw != null)
				{
					// Example: assigning button A, then button B, removes the handler from A and
					// adds it to B; assigning A twice removes and re-adds it, leaving exactly one
					// subscription.
					_btnDraw.Click -= handler;
				}
				_btnDraw = value;
				// Assigning null stores null and attaches nothing, which leaves the previous
				// button without the handler.
				if (_btnDraw != null)
				{
					_btnDraw.Click += handler;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Button btnFold
		{
			[DebuggerNonUserCode]
			get
			{
				return _btnFold;
			}
			// Same lock as every other setter shown.
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				// Same swap pattern as btnDraw, for btnFold_Click; removal by an equal delegate
				// works the same way.
				EventHandler handler = new EventHandler(btnFold_Click);
				if (_btnFold != null)
				{
					_btnFold.Click -= handler;
				}
				_btnFold = value;
				// A null value leaves the handler detached from every button.
				if (_btnFold != null)
				{
					_btnFold.Click += handler;
				}
			}
		}

		/// <summary>
		/// Plain pass-through: neither accessor checks the value or touches any event.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label Label1
		{
			[DebuggerNonUserCode]
			get
			{
				return _Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_Label1 = value;
			}
		}

		/// <summary>
		/// Player card group boxes 2 to 5 follow the same pass-through pattern as grpCard1.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpCard2
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpCard2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpCard2 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpCard3
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpCard3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpCard3 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpCard4
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpCard4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpCard4 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpCard5
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpCard5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpCard5 = value;
			}
		}

		/// <summary>
		/// Dealer group box wrappers run from 5 down to 1, matching the field order, and only store
		/// the reference.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpDealerCard5
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpDealerCard5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpDealerCard5 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpDealerCard4
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpDealerCard4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpDealerCard4 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpDealerCard3
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpDealerCard3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpDealerCard3 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpDealerCard2
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpDealerCard2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpDealerCard2 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.GroupBox grpDealerCard1
		{
			[DebuggerNonUserCode]
			get
			{
				return _grpDealerCard1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_grpDealerCard1 = value;
			}
		}

		/// <summary>
		/// Wraps the first dealer card label; its setter assigns the field and nothing else.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblDealerCardNum1
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblDealerCardNum1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblDealerCardNum1 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label Label11
		{
			[DebuggerNonUserCode]
			get
			{
				return _Label11;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_Label11 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label Label12
		{
			[DebuggerNonUserCode]
			get
			{
				return _Label12;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_Label12 = value;
			}
		}

		/// <summary>
		/// Setting this property replaces the reference only; the setter does not copy image,
		/// visibility or position from the old picture box.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.PictureBox picCardBack5
		{
			[DebuggerNonUserCode]
			get
			{
				return _picCardBack5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_picCardBack5 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.PictureBox picCardBack4
		{
			[DebuggerNonUserCode]
			get
			{
				return _picCardBack4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_picCardBack4 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.PictureBox picCardBack3
		{
			[DebuggerNonUserCode]
			get
			{
				return _picCardBack3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_picCardBack3 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.PictureBox picCardBack2
		{
			[DebuggerNonUserCode]
			get
			{
				return _picCardBack2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_picCardBack2 = value;
			}
		}

		/// <summary>
		/// Test label wrappers 1 to 5 behave the same way, storing the label unchanged and
		/// returning it as stored.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblTest1
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblTest1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblTest1 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblTest2
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblTest2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblTest2 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblTest3
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblTest3;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblTest3 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblTest4
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblTest4;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblTest4 = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblTest5
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblTest5;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblTest5 = value;
			}
		}

		/// <summary>
		/// Last wrapper shown; it follows the same hidden, synchronized pass-through pattern as
		/// lblDealerCardNum1.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		internal virtual System.Windows.Forms.Label lblDealerCardNum2
		{
			[DebuggerNonUserCode]
			get
			{
				return _lblDealerCardNum2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			[DebuggerNonUserCode]
			set
			{
				_lblDealerCardNum2 = value;
			}
		}
	}
}
