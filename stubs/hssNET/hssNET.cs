// Stand-in for the hssNET sound library of the phone: a speaker with no sound device. It keeps the
// opened format, reads each sample file into memory as raw PCM of that format, and runs a channel
// for the sample's length; each playSound and each channel's stop write one line to standard
// output.
using System;
using System.IO;

namespace hssNET
{
    public enum HSS_PLAY_MODE : uint
    {
        DISPOSE_SOUND_AFTER_PLAYING = 0x10000000
    }

    public class Sound
    {
        internal string file;
        internal byte[] data = new byte[0];

        public void load(string file)
        {
            this.file = file;
            data = File.ReadAllBytes(file);
        }

        public void load(string file, int flags)
        {
            load(file);
        }
    }

    public class Channel
    {
        private readonly int index;
        private DateTime end = DateTime.MinValue;
        private uint vol = 64;

        internal Channel(int index)
        {
            this.index = index;
        }

        internal void start(TimeSpan length)
        {
            vol = 64;
            end = DateTime.Now + length;
        }

        public bool playing()
        {
            return DateTime.Now < end;
        }

        public uint volume()
        {
            return vol;
        }

        public void volume(uint value)
        {
            vol = value;
        }

        public void stop()
        {
            end = DateTime.MinValue;
            Console.WriteLine("hssNET: stop channel " + index);
        }
    }

    public class Speaker : IDisposable
    {
        private int bytesPerSecond = 44100 * 2;
        private Channel[] channels = new Channel[0];
        /// <summary>
        /// With no sound device there is no buffer to size.
        /// </summary>
        public void bufferLength(int milliseconds)
        {
        }

        public void open(int frequency, int bits, bool stereo, int musicChannels, int soundChannels)
        {
            bytesPerSecond = frequency * bits / 8 * (stereo ? 2 : 1);
            channels = new Channel[soundChannels];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = new Channel(i);
            }
        }

        /// <summary>
        /// Starts the sound on the first channel that is not playing; -1 when all are busy.
        /// </summary>
        public int playSound(Sound sound, uint flags)
        {
            for (int i = 0; i < channels.Length; i++)
            {
                if (!channels[i].playing())
                {
                    channels[i].start(TimeSpan.FromSeconds((double)sound.data.Length / bytesPerSecond));
                    Console.WriteLine("hssNET: play " + sound.file + " on channel " + i);
                    return i;
                }
            }
            return -1;
        }

        public Channel channel(int index)
        {
            return index >= 0 && index < channels.Length ? channels[index] : null;
        }

        public void close()
        {
            channels = new Channel[0];
        }

        public void Dispose()
        {
            close();
        }
    }
}
