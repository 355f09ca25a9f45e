using System;
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Audio
{
	/// <summary>
	/// Keeps the audio of each channel: an object of the implementation class named (a class of this
	/// namespace, such as AudioTrackImpl), made once a channel with the channel's ChanneledAudio.
	/// </summary>
	public class AudioService : IService
	{
		private readonly Dictionary<string, object> channels = new Dictionary<string, object>();

		public object GetOrCreate(string implementation, string channel)
		{
			object audio;
			if (!channels.TryGetValue(channel, out audio))
			{
				Type type = typeof(AudioService).Assembly.GetType(typeof(AudioService).Namespace + "." + implementation, true);
				audio = Activator.CreateInstance(type, new ChanneledAudio(channel));
				channels[channel] = audio;
			}
			return audio;
		}
	}
}
