// Stands in for the AddressParser library (US postal addresses), which no package registry serves: a small working
// parser. It finds the last "City, ST 12345" line of a text and the street line before it (or both on one line, split
// by a comma); the lines before the street are PreData, those after the city line PostData.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace AddressParser
{
	public class AddressParseResult
	{
		public string StreetLine { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zip { get; set; }
		/// <summary>The text before the address, each line with its line break.</summary>
		public string PreData { get; set; }
		/// <summary>The text after the address, each line with the line break before it.</summary>
		public string PostData { get; set; }
	}

	public class AddressParser
	{
		const string CityStateZip = @"(?<city>[A-Za-z][A-Za-z .'-]*?),?\s+(?<state>[A-Za-z]{2})\s+(?<zip>\d{5})(?:-\d{4})?\s*$";
		static readonly Regex CityLine = new Regex ("^\\s*" + CityStateZip);
		static readonly Regex OneLine = new Regex ("^\\s*(?<street>\\d[^,]*),\\s*" + CityStateZip);

		/// <summary>The parts of the last US address in the text, or null where there is none.</summary>
		public AddressParseResult ParseAddress (string address)
		{
			if (string.IsNullOrWhiteSpace (address))
				return null;
			var lines = Regex.Split (address, "\r\n|\n|\r");
			for (int i = lines.Length - 1; i >= 0; i--) {
				var match = OneLine.Match (lines [i]);
				var streetIndex = i;
				if (!match.Success) {
					match = CityLine.Match (lines [i]);
					streetIndex = i - 1;
					if (!match.Success || streetIndex < 0 || string.IsNullOrWhiteSpace (lines [streetIndex]))
						continue;
				}
				return new AddressParseResult {
					StreetLine = match.Groups ["street"].Success ? match.Groups ["street"].Value.Trim () : lines [streetIndex].Trim (),
					City = match.Groups ["city"].Value.Trim (),
					State = match.Groups ["state"].Value.ToUpperInvariant (),
					Zip = match.Groups ["zip"].Value,
					PreData = string.Concat (lines.Take (streetIndex).Select (l => l + Environment.NewLine)),
					PostData = string.Concat (lines.Skip (i + 1).Select (l => Environment.NewLine + l))
				};
			}
			return null;
		}
	}
}
