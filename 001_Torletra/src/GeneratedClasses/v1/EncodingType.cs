namespace Torletra.GeneratedClasses.v1
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace= "urn:us:gov:ic:tdf")] 
	public enum EncodingType
	{
		
		/// <remarks/>
		gzip,
	}

}
