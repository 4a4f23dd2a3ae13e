/*
 * Plays a sound from either a file path or an in-memory copy of a stream. Each constructor picks
 * matching options, asynchronous by default, and callers may change them through
 * SoundOptionsForPlaying before calling Play.
 */
using System;
using System.IO;

using Zentevo.WindowsCE.Runtime;

namespace Zentevo.WindowsCE.Media
{
	public class Sound
	{
		private readonly byte[] _soundBytes;
		private readonly string _fileName;
		
		private SoundOptions _soundOptions;
		
		public Sound( string fileName )
		{
			_fileName        = fileName;
			_soundOptions = SoundOptions.Asynchronous | SoundOptions.FileName;
		}
		
		public Sound( Stream stream )
		{
			// The buffer is sized from the stream's Length, and reading starts at the stream's
			// current position.
			_soundBytes = new Byte[stream.Length];
			stream.Read( _soundBytes, 0, (int)stream.Length );
			_soundOptions = SoundOptions.Asynchronous | SoundOptions.Memory;
		}
		
		public SoundOptions SoundOptionsForPlaying
		{
			get { return _soundOptions; }
			set { _soundOptions = value; }
		}
		
		/// <summary>
		/// Plays the sound.
		/// </summary>
		/// <returns>1 if success and 0 if fails</returns>
		public int Play()
		{
			// The stream constructor leaves _fileName null, so that path plays the byte buffer
			// instead.
			if( _fileName != null )
			{
				return NativeMethods.WcePlaySound( _fileName, IntPtr.Zero, (int)_soundOptions );
			}
			else
			{
				return NativeMethods.WcePlaySoundBytes( _soundBytes, IntPtr.Zero, (int)_soundOptions );
			}
		}
	}
}
