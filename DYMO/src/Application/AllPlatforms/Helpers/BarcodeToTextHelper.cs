/*
 * Converts between data strings and text objects. The forward path turns a barcode's data, or any
 * DataString, into a single-line ITextObject in which mapping entries become data-mapping spans.
 * The reverse path turns a formatted text's spans back into a MultiDataString. Both directions
 * keep item order.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.Application.AllPlatforms.Helpers
{
    public static class BarcodeToTextHelper
    {
        /// <summary>
        /// Only the barcode's Data is carried over; no other barcode setting is read.
        /// </summary>
        public static ITextObject CreateTextObjectFromBarcode(IBarcodeObject barcodeObj)
        {
            return CreateTextObjectFromDataString(barcodeObj.Data);
        }

        public static ITextObject CreateTextObjectFromDataString(DataString dataString)
        {
            // Starts from the preference service's default text object, then forces no fitting.
            ITextObject txtObj = ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value.GetDefaultLabelObject<ITextObject>();
            txtObj.FitMode = ETextFitMode.None;

            FontInfo defaultFontInfo = new FontInfo("Arial", 12, Brushes.Black);

            // If Clone does not yield a DataString, the as cast gives null and the object keeps
            // only the empty string set below.
            DataString clonedDS = dataString.Clone() as DataString;
            // Clears any default text; every span below is appended to the same last line, so the
            // result stays single-line.
            txtObj.FormattedText.SetString(string.Empty, defaultFontInfo);

            if (clonedDS is MultiDataString)
            {
                foreach (DataString ds in ((MultiDataString)clonedDS).Items)
                {
                    if (ds is MappableDataString)
                    {
                        MappableDataString mds = ds as MappableDataString;
                        // Mapped entries keep their column name and current text; each span gets
                        // its own FontInfo.Clone() of the Arial 12 black default.
                        DataMappingTextSpan dmts = new DataMappingTextSpan(mds.ColumnName, defaultFontInfo.Clone() as FontInfo, ETextFitMode.None);
                        dmts.Text = mds.Text;
                        txtObj.FormattedText.AddTextSpanToLastLine(dmts);
                    }
                    else
                    {
                        var test = ds;
                        txtObj.FormattedText.AddTextSpanToLastLine(new TextSpan(test.Text, defaultFontInfo.Clone() as FontInfo, ETextFitMode.None));
                    }
                }
            }
            else if(clonedDS != null)
            {
                var test = clonedDS;
                txtObj.FormattedText.AddTextSpanToLastLine(new TextSpan(test.Text, defaultFontInfo.Clone() as FontInfo, ETextFitMode.None));
            }

            return txtObj;
        }

        /// <summary>
        /// Always returns a MultiDataString, empty when there are no spans. Mapping spans
        /// contribute only their column name, so their displayed text is dropped; other spans
        /// become literal DataString items.
        /// </summary>
        public static DataString DataStringFromFormattedText(DYMOFormattedText ft)
        {
            MultiDataString ds = new MultiDataString();

            foreach (TextSpan ts in ft.AllTextSpans)
            {
                if (ts is DataMappingTextSpan)
                {
                    ds.AddMapping((ts as DataMappingTextSpan).ColumnName);
                }
                else
                {
                    ds.Items.Add(new DataString(ts.Text));
                }
            }

            return ds;
        }
    }
}
