/*
 * Exposes the form's card-display controls as properties over private fields of the same partial
 * form: twenty dealer PictureBox slots and twenty player PictureBox slots, plus number labels and
 * a few standalone labels. The slots are numbered 1 to 5, and each number has four variants with
 * the suffixes CH, CD, CC and CS. Every property has the same shape. The getter returns its field,
 * and the setter stores a new reference while holding the form's own monitor. The attributes keep
 * each property out of designer serialization and out of the Properties window, so these are
 * code-side accessors rather than designable settings.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Blackjack
{
    public partial class frmBlackJack : Form
    {
        /// <summary>
        /// All properties in this file share this pattern. The getter reads _picDeal1CH without a
        /// lock. The setter is marked Synchronized, which for an instance member locks on this form
        /// object while the assignment runs. So a read never waits for a write. Only concurrent
        /// setters on the same form block one another, and they share that lock with every other
        /// Synchronized instance member of the form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal1CH { [DebuggerNonUserCode()] get { return _picDeal1CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal1CH = value; } }
        /// <summary>
        /// The setter only swaps the stored reference. It does not add the new control to the
        /// form's Controls collection, remove the old one, or move event handlers. A replacement
        /// assigned through this property therefore does not appear on screen through this code
        /// alone.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal1CD { [DebuggerNonUserCode()] get { return _picDeal1CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal1CD = value; } }
        /// <summary>
        /// Because the property is virtual, a derived form can override it and return a different
        /// control. Code that reads through picDeal1CC then gets the override, while code that uses
        /// _picDeal1CC directly still reaches the field, so the two can point at different
        /// controls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal1CC { [DebuggerNonUserCode()] get { return _picDeal1CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal1CC = value; } }
        /// <summary>
        /// DesignerSerializationVisibility.Hidden stops the designer's code generator from writing
        /// assignments for this property. Browsable(false) keeps the property out of the Properties
        /// grid. Both attributes apply to the property itself, not to the PictureBox it returns.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal1CS { [DebuggerNonUserCode()] get { return _picDeal1CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal1CS = value; } }
        /// <summary>
        /// Dealer slot 2 declares its variants in the order CD, CS, CH, CC, which differs from slot
        /// 1. Declaration order has no runtime effect, so find a variant by the suffix in its name,
        /// not by its position in this file.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal2CD { [DebuggerNonUserCode()] get { return _picDeal2CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal2CD = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal2CS { [DebuggerNonUserCode()] get { return _picDeal2CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal2CS = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal2CH { [DebuggerNonUserCode()] get { return _picDeal2CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal2CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal2CC { [DebuggerNonUserCode()] get { return _picDeal2CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal2CC = value; } }
        /// <summary>
        /// This is the dealer number label for card 3. It is tied to the slot-3 pictures only by
        /// the digit in its name. Its field starts out null, like every field here, and the getter
        /// returns whatever is stored without a check.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblDealerCardNum3 { [DebuggerNonUserCode()] get { return _lblDealerCardNum3; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblDealerCardNum3 = value; } }
        /// <summary>
        /// The slot-3 variants use the order CC, CS, CH, CD. Slots 4 and 5 repeat that order, while
        /// slots 1 and 2 each use their own.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal3CC { [DebuggerNonUserCode()] get { return _picDeal3CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal3CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal3CS { [DebuggerNonUserCode()] get { return _picDeal3CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal3CS = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal3CH { [DebuggerNonUserCode()] get { return _picDeal3CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal3CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal3CD { [DebuggerNonUserCode()] get { return _picDeal3CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal3CD = value; } }
        /// <summary>
        /// Slot 5 is declared before slot 4. For example, the slot-4 CD picture is picDeal4CD
        /// further down, not the entry that follows slot 3 here.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal5CC { [DebuggerNonUserCode()] get { return _picDeal5CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal5CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal5CS { [DebuggerNonUserCode()] get { return _picDeal5CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal5CS = value; } }
        /// <summary>
        /// lblDealerCardNum5 is declared between the slot-5 pictures. Interleaving declarations
        /// does not change behavior.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblDealerCardNum5 { [DebuggerNonUserCode()] get { return _lblDealerCardNum5; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblDealerCardNum5 = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal5CH { [DebuggerNonUserCode()] get { return _picDeal5CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal5CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal5CD { [DebuggerNonUserCode()] get { return _picDeal5CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal5CD = value; } }
        /// <summary>
        /// lblDealerCardNum4 comes ahead of the slot-4 pictures. Like the other number labels, it
        /// is a separate control, and setting one of the pictures does not update it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblDealerCardNum4 { [DebuggerNonUserCode()] get { return _lblDealerCardNum4; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblDealerCardNum4 = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal4CC { [DebuggerNonUserCode()] get { return _picDeal4CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal4CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal4CS { [DebuggerNonUserCode()] get { return _picDeal4CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal4CS = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal4CH { [DebuggerNonUserCode()] get { return _picDeal4CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal4CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picDeal4CD { [DebuggerNonUserCode()] get { return _picDeal4CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picDeal4CD = value; } }
        /// <summary>
        /// lblDealerMathCheck and the next property form a dealer/player pair with identical
        /// accessors. Nothing in this file links them to the card slots, so any relationship
        /// depends on the code that writes their contents.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblDealerMathCheck { [DebuggerNonUserCode()] get { return _lblDealerMathCheck; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblDealerMathCheck = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblPlayerMathCheck { [DebuggerNonUserCode()] get { return _lblPlayerMathCheck; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblPlayerMathCheck = value; } }
        /// <summary>
        /// lblDrawCounter is a single label, and its name ties it to neither side. Assigning this
        /// property replaces the Label reference, not the label's text.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblDrawCounter { [DebuggerNonUserCode()] get { return _lblDrawCounter; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblDrawCounter = value; } }

        /// <summary>
        /// The player slots mirror the dealer slots, with five numbered groups of four variants
        /// each, for twenty player picture properties. For example, the CS variant runs from
        /// picPlay1CS to picPlay5CS. Slot 1 declares its variants in the order CS, CC, CD, CH.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay1CS { [DebuggerNonUserCode()] get { return _picPlay1CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay1CS = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay1CC { [DebuggerNonUserCode()] get { return _picPlay1CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay1CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay1CD { [DebuggerNonUserCode()] get { return _picPlay1CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay1CD = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay1CH { [DebuggerNonUserCode()] get { return _picPlay1CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay1CH = value; } }

        /// <summary>
        /// Player number labels are named lblCardNNum, where the dealer labels are named
        /// lblDealerCardNumN. Search for both patterns when you need the label for a given slot on
        /// either side.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblCard1Num { [DebuggerNonUserCode()] get { return _lblCard1Num; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblCard1Num = value; } }
        /// <summary>
        /// lblCard2Num sits before the slot-2 pictures. Its digit, not its position, pairs it with
        /// picPlay2CC and the other slot-2 variants.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblCard2Num { [DebuggerNonUserCode()] get { return _lblCard2Num; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblCard2Num = value; } }

        /// <summary>
        /// Player slots 2 through 5 list their variants as CC, CH, then CS and CD in varying order.
        /// Go by the suffix in the name.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay2CC { [DebuggerNonUserCode()] get { return _picPlay2CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay2CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay2CH { [DebuggerNonUserCode()] get { return _picPlay2CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay2CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay2CS { [DebuggerNonUserCode()] get { return _picPlay2CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay2CS = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay2CD { [DebuggerNonUserCode()] get { return _picPlay2CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay2CD = value; } }

        /// <summary>
        /// The card-3 label follows the same shape. Reading it before any assignment returns null,
        /// so callers that set Text through it need the field to have been assigned first.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblCard3Num { [DebuggerNonUserCode()] get { return _lblCard3Num; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblCard3Num = value; } }

        /// <summary>
        /// These are the player slot-3 variants. Replacing one through its setter leaves the other
        /// three untouched, because each has its own field.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay3CC { [DebuggerNonUserCode()] get { return _picPlay3CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay3CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay3CH { [DebuggerNonUserCode()] get { return _picPlay3CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay3CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay3CD { [DebuggerNonUserCode()] get { return _picPlay3CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay3CD = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay3CS { [DebuggerNonUserCode()] get { return _picPlay3CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay3CS = value; } }

        /// <summary>
        /// The card-4 label is a separate control from the slot-4 pictures. Changing one does not
        /// change the other.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblCard4Num { [DebuggerNonUserCode()] get { return _lblCard4Num; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblCard4Num = value; } }

        /// <summary>
        /// These are the slot-4 variants, in the order CC, CH, CS, CD.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay4CC { [DebuggerNonUserCode()] get { return _picPlay4CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay4CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay4CH { [DebuggerNonUserCode()] get { return _picPlay4CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay4CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay4CS { [DebuggerNonUserCode()] get { return _picPlay4CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay4CS = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay4CD { [DebuggerNonUserCode()] get { return _picPlay4CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay4CD = value; } }

        /// <summary>
        /// The card-5 label closes the numbered player labels, so both sides have number labels up
        /// to 5.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblCard5Num { [DebuggerNonUserCode()] get { return _lblCard5Num; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblCard5Num = value; } }

        /// <summary>
        /// The slot-5 variants end the player pictures. Each setter locks the form instance
        /// independently, so assigning all four takes four separate lock acquisitions, not one
        /// atomic update.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay5CC { [DebuggerNonUserCode()] get { return _picPlay5CC; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay5CC = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay5CH { [DebuggerNonUserCode()] get { return _picPlay5CH; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay5CH = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay5CD { [DebuggerNonUserCode()] get { return _picPlay5CD; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay5CD = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual PictureBox picPlay5CS { [DebuggerNonUserCode()] get { return _picPlay5CS; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _picPlay5CS = value; } }

        /// <summary>
        /// lblTestDealerBust uses the same accessor shape as the card labels. Assigning null is
        /// accepted without a check, and later reads through the property then return null.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        internal virtual Label lblTestDealerBust { [DebuggerNonUserCode()] get { return _lblTestDealerBust; } [MethodImpl(MethodImplOptions.Synchronized)] [DebuggerNonUserCode()] set { _lblTestDealerBust = value; } }
    }
}
