/*
 * Edits a collection of bit descriptions in the standard collection editor dialog, making sure the
 * bit numbers stay unique, ordered and ideally contiguous. EditValue stores the incoming
 * collection in a field, then reopens the base dialog until CanCloseEditor accepts it.
 * CreateInstance gives each new item the lowest bit number that is not yet used, and
 * CreateCollectionForm hides two nested controls of the dialog form. The result is returned as a
 * new ObservableCollection sorted by bit number.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Controls.Editors
{
    /// <summary>
    /// Used for editing the bit description collection
    /// </summary>
    public partial class BitDescriptionCollectionEditor : CollectionEditor
    {
        private System.ComponentModel.ITypeDescriptorContext context;
        /// <summary>
        /// Set in EditValue before the dialog opens, because GetNextBit and BitNumbersAreContiguous
        /// read this reference rather than the value returned by each editor pass.
        /// </summary>
        private ICollection<BitDescription> collection;
        private CollectionForm collectionForm;

        public BitDescriptionCollectionEditor(System.Type type) : base(type)
        {
        }

        /// <summary>
        /// Edit value
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="provider">Provider</param>
        /// <param name="value">Value</param>
        /// <returns></returns>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            this.context = context;
            this.collection = (ICollection<BitDescription>)value;

            // We accept collections of BitDescription
            var collection = (ICollection<BitDescription>)value;
            // The dialog is shown again each time the user answers No to the gap warning, so the
            // user can go on fixing the bit numbers.
            do
            {
                collection = (ICollection<BitDescription>)base.EditValue(context, provider, collection);
            }
            while (!CanCloseEditor(collection));

            // The caller receives a sorted copy, not the edited instance.
            return GetValidCollection(collection);
        }

        /// <summary>
        /// Do not allow multiple instances because the bits could be different
        /// </summary>
        /// <returns>False</returns>
        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        /// <summary>
        /// Create a collection form
        /// </summary>
        /// <returns>Collection form</returns>
        protected override CollectionForm CreateCollectionForm()
        {
            this.collectionForm = base.CreateCollectionForm();
            // Hides the nested controls at positions 7 and 0 of the form's first control, so only
            // the buttons that remain can change the items.
            HideAddAndRemoveButtons(this.collectionForm);

            this.collectionForm.Controls[0].Controls[6].Controls[0].Click += new System.EventHandler(AddClick);

            return this.collectionForm;
        }

        /// <summary>
        /// Create a bit description.
        /// </summary>
        /// <param name="itemType">Item type</param>
        /// <returns></returns>
        protected override object CreateInstance(System.Type itemType)
        {
            // Create a bit description
            var description = new BitDescription(GetNextBit(), null);
            // For example, bit number 2 gets the name "Value2".
            description.Name = "Value" + description.BitNumber.ToString();
            return description;
        }

        /// <summary>
        /// Destroy an instance
        /// </summary>
        /// <param name="instance">Instance</param>
        protected override void DestroyInstance(object instance)
        {
            base.DestroyInstance(instance);
        }

        private void AddClick(object sender, System.EventArgs e)
        {
        }

        private int GetNextBit()
        {
            var bitNumber = 0;
            // Finds the lowest free bit number by linear search, so bits {0, 1, 3} give 2 and an
            // empty collection gives 0.
            while (this.collection.Any(item => item.BitNumber == bitNumber))
            {
                bitNumber++;
            }
            return bitNumber;
        }

        private void HideAddAndRemoveButtons(CollectionForm collectionForm)
        {
            collectionForm.Controls[0].Controls[7].Visible = false;
            collectionForm.Controls[0].Controls[0].Visible = false;
        }

        private bool CanCloseEditor(ICollection<BitDescription> collection)
        {
            // A gap in the bit numbers only produces a prompt: Yes closes the editor anyway, and
            // No returns false, which reopens it.
            if (!BitNumbersAreContiguous() && MessageBox.Show(Translator.Translate(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(44246)), Translator.Translate(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(41584)), MessageBoxButtons.YesNo) == DialogResult.No)
                return false;
            return true;
        }

        private bool BitNumbersAreContiguous()
        {
            var count = this.collection.Count;
            // With 3 items the expected bits are 0, 1, 2, so the bits {0, 1, 3} or a duplicate
            // such as {0, 0, 1} fail the check.
            var expectedBitNumbers = Enumerable.Range(0, count);
            var sortedBitNumbers = this.collection.Select(item => item.BitNumber).OrderBy(z => z);
            return expectedBitNumbers.SequenceEqual(sortedBitNumbers);
        }

        private object GetValidCollection(ICollection<BitDescription> collection)
        {
            // Sorting here makes the item order match the bit numbers, whatever order the dialog
            // left them in.
            return new System.Collections.ObjectModel.ObservableCollection<BitDescription>(collection.OrderBy(bitDescription => bitDescription.BitNumber));
        }
    }
}
