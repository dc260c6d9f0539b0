/*
 * Holds a JSON payload tied to one Revit element through an ElementKeySet, and checks whether a
 * given element is still that same element.
 */
using System;
using Belnedex.CommonEntity;
using System.Runtime.Serialization;

namespace AlriDex.Revit
{
	[DataContract]
	[Serializable]
	public class CustomParameter
	{
		public CustomParameter() => Initialize(new StreamingContext());

		[DataMember]
		public Model.ElementKeySet Element { get; set; } = new Model.ElementKeySet();

		[DataMember]
		public string EntityJson { get; set; }


		private void Initialize(StreamingContext context)
		{
		}

		[OnDeserializing]
		private void OnDeserializing(StreamingContext context) => Initialize(context);

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
		}

		public bool IsValid(Autodesk.Revit.DB.Element element)
		{
			if (Element == null)
			{
				return false;
			}

			// The UniqueId and the integer id must both match, so an element whose id matches but
			// whose UniqueId differs is rejected.
			return element.UniqueId == Element.UniqueId && element.Id.IntegerValue == Element.Id;
		}
	}
}
