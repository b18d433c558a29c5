/*
 * Declares two empty classes, ExifFile and JPEGFile, whose constructors do nothing.
 */
using System.Net.Mime;
using UnityEngine;

namespace ExifLibrary
{
	public class ExifFile
	{
	    public ExifFile()
	    {
	    }
	}

    public  class JPEGFile
    {
        public JPEGFile()
        {

        }
    }
}
