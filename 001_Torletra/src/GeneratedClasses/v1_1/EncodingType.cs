namespace Torletra.GeneratedClasses.v1_1
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
	[System.SerializableAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace= "urn:torletra:tdf")] 
	public enum EncodingType
	{
		
		/// <remarks/>
		gzip,
	}

}
