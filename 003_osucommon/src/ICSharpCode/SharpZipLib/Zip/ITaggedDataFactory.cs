namespace ICSharpCode.SharpZipLib.Zip
{
	internal interface ITaggedDataFactory
	{
		/// <summary>
		/// Get an instance for the specified tag.
		/// </summary>
		/// <param name="tag">The tag to locate.</param>
		/// <param name="data">Contains the data.</param>
		/// <param name="offset">The offset to begin reading data from.</param>
		/// <param name="count">The number of bytes available in data.</param>
		/// <returns>ITaggedData for this tag or null if its not defined.</returns>
		ITaggedData Create(short tag, byte[] data, int offset, int count);
	}
}
