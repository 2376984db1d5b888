/*
 * Builds the FAQ page by reading a bundled JSON resource chosen by the current culture, parsing it
 * into FaqModel items and rendering them as one HTML string in the page's web view. The
 * constructor runs InitializeComponent before GetJsonData so that webView exists when its source
 * is set. Event is a plain data holder alongside the page.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using PelriNo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelriNo.Views
{
	public class Event
	{
		public string Title { get; set; }

		public string Venue { get; set; }

		public string Duration { get; set; }

		public string Description { get; set; }

		public string Image { get; set; }

		public DateTime Date { get; set; }
	}

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Faqs : ContentPage
	{
		public List<FaqModel> FaqModelList { get; private set; }

		/// <summary>
		/// The builder lives as long as the page, so each call to GetJsonData appends to whatever
		/// earlier calls wrote.
		/// </summary>
		StringBuilder sb = new StringBuilder();
		public Faqs()
		{
			InitializeComponent();

			this.FlowDirection = Xamarin.Forms.Localization.Current.FlowDirection;
			GetJsonData();

		}

		private void GetJsonData()
		{
			string fileName = "faq.json";
			string dir = "<div style='direction:ltr;'>";

			// Any culture string other than exactly "en", such as "en-US", selects the Arabic file
			// and right-to-left layout.
			if (Xamarin.Forms.Localization.Current.CurrentCultureInfo.ToString() != "en")
			{
				fileName = "faq_ar.json";
				dir = "<div style='direction:rtl;'>";
			}

			var assembly = typeof(Faqs).GetTypeInfo().Assembly;
			// The resource name is the assembly name plus the file name, e.g. "PelriNo.faq.json"
			// for an assembly named PelriNo.
			using (var reader = new System.IO.StreamReader(assembly.GetManifestResourceStream($"{assembly.GetName().Name}.{fileName}")))
			{
				var json = reader.ReadToEnd();
				FaqModelList = FaqModel.FromJson(json);
			}

			// here add your html tag into stringbuilder
			sb.Append(@"<html><head><meta name='viewport' content='width=device-width,initial-scale=1,maximum-scale=1'/>
                        <style>
                        table {
                          font-family: arial, sans-serif;
                          border-collapse: collapse;
                          width: 100%;
                        }
                        th {
                          border-bottom: 2px solid #999;
                          text-align: left;
                          padding: 8px;
                          font-size: 16px;
                          font-wight: bold;
                        }
                        td {
                        font-size: 14px;
                        padding: 8px;
                        border-bottom: 1px solid #999;
                          
                        }
                        tr:nth-child(even) {
                          background-color: #dddddd;
                        }
                        </style></head><body>");

			sb.Append(dir);
			int count = 0;
			foreach (FaqModel items in FaqModelList)
			{
				// Questions are numbered from 1 in list order.
				count = count + 1;
				sb.Append("<p><b>" + count.ToString() + ". " + items.Question + "</b></p>");
				// Several answers each get a leading asterisk as a bullet; a single answer is
				// shown plain, and no answers add nothing.
				if (items.Answer.Count > 1)
				{
					foreach (Answer answer in items.Answer)
					{
						sb.Append("<p>&ensp;&ensp;&ensp;*" + answer.AnsValue + "</p>");
					}
				}
				else
				{
					foreach (Answer answer in items.Answer)
					{
						sb.Append("<p>&ensp;&ensp;&ensp;" + answer.AnsValue + "</p>");
					}
				}
				// Details are indented twice as far as answers.
				if (items.Details.Count > 0)
				{
					foreach (var detail in items.Details)
					{
						sb.Append("<p>&ensp;&ensp;&ensp;&ensp;&ensp;&ensp;" + detail.DetailValue + "</p>");
					}
				}
			}
			// Closes the direction div opened before the loop.
			sb.Append("</div></body></html>");
			var source = new HtmlWebViewSource();
			// here we assign stringbuilder value to source
			source.Html = sb.ToString();
			webView.Source = source;
		}
	}
}
