/*
 * Decodes a waveform capture header and turns the sample bytes that follow it into CSV rows.
 * parseHead must run first, because parseData relies on the dataFormat, dataAmpRatio and
 * sampleRate fields that parseHead reads from a byte buffer in a fixed order. parseData writes a
 * header row and then one row per sample, each with a time and a scaled amplitude. fillData puts a
 * header label and value into the first eleven rows of each call. After every sample, parseData
 * calls the supplied callback with a byte position and a byte total so the caller can report
 * progress.
 */
using System;
using System.IO;

namespace BinToCsv.Bean
{
    class BinHead
    {
        /// <summary>
        /// Magic number that the first four bytes must hold; parseHead rejects any other value.
        /// </summary>
        public int TAG = 538444817;
        /// <summary>
        /// Names indexed by channelId: eleven entries, so ids 0 to 10; toChannel throws
        /// IndexOutOfRangeException for any other id.
        /// </summary>
        private static String[] chName ={ "CH1", "CH2", "CH3", "CH4", "MATH", "REF1", "REF2", "REF3", "REF4", "S1", "S2" };
        /// <summary>
        /// Unit labels indexed by probeType: thirteen entries for ids 0 to 12; toGetProbeType
        /// indexes this array directly.
        /// </summary>
        private static String[] probeTypes = { "V", "A", "V/A", "A/V", "W", "DB", "AA", "VV", "?", "V/V", "A/A", "无", "自定义" };


        //存储类型
        public const int FILETYPE_BIN = 0;
        /// <summary>
        /// parseBin only compares fileType with FILETYPE_BIN, so this value and any other non-zero
        /// value take the segmented path.
        /// </summary>
        public const int FILETYPE_SEGMENTS = 1;
        //16位
        public const int DATAFORMAT_16BIT = 2;
        //32位,float类型
        public const int DATAFORMAT_32BIT = 4;

        //版本
        public int version;
        //长度
        public int dataLen;
        //数据格式
        public int dataFormat;
        public int waveType;
        //有效数据起点
        public int beginPos;
        //有效数据讫
        public int endPos;
        //采集率
        public double sampleRate;
        //水平偏移
        public long horPos;
        //垂直偏移
        public int verPos;
        //探头类型
        public int probeType;
        //探头比
        public double probeRatio;
        //垂直档位，浮点数
        public double verGear;
        //水平绝对档位
        public double horGear;
        //时间档位
        public double totalTime;
        //总时长
        public double screenTime;
        //记录来源 0-CH1,1-CH2……
        public int channelId;
        //电平到电压的，数据显示幅度的比
        public double dataAmpRatio;
        //电压到采样点的比
        public double AdRatio;
        //采样率
        public double sampleRatioShow;
        //标准的采集深度，理论值
        public int storageDepthStandard;
        //采集深度索引
        public int storageDepathIndex;
        //自定义探头类型
        public String customProbeType;
        //新增数据，文件类型标识
        public int fileType;
        //新增数据，段存储位置
        public int dataOffset;
        //拆分存储数据，分包数量，0表示无拆分
        public int Segments;
        //拆分存储数据，当前包数据长
        public int segmentsDataVolume;

        /// <summary>
        /// 解析文件头
        /// </summary>
        public bool parseHead(byte[] bytes)
        {
            // Fields are read back to back, 4 bytes per int and 8 per double, in the machine's
            // byte order as BitConverter reads it. They end at byte 156, so a shorter buffer makes
            // BitConverter throw.
            int datapos = 0;
            int tag = BitConverter.ToInt32(bytes, datapos);
            //判定tag
            if (tag != TAG)
                return false;
            // Past the tag check every field is overwritten; a false return leaves all fields as
            // they were.
            datapos += 4;
            version = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            dataLen = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            dataFormat = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            waveType = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            beginPos = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            endPos = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            sampleRate = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            horPos = BitConverter.ToInt32(bytes, datapos);
            datapos += 8;
            verPos = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            probeType = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            probeRatio = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            verGear = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            horGear = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            totalTime = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            screenTime = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            channelId = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            dataAmpRatio = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            AdRatio = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            sampleRatioShow = BitConverter.ToDouble(bytes, datapos);
            datapos += 8;
            storageDepthStandard = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            storageDepathIndex = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            // The 12 bytes are kept as BitConverter.ToString text, which is hyphen-separated
            // hexadecimal pairs, not decoded characters.
            byte[] temp = new byte[12];
            Array.Copy(bytes, datapos, temp, 0, temp.Length);
            customProbeType = BitConverter.ToString(temp, 0);
            datapos += 12;
            fileType = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            dataOffset = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            Segments = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;
            segmentsDataVolume = BitConverter.ToInt32(bytes, datapos);
            datapos += 4;

            // Bytes after offset 156 are not read; parseBin passes a 256-byte buffer and reads
            // sample data from file offset 256 onward.
            return true;
        }

        /// <summary>
        /// data holds one block of raw samples and curPackage its zero-based index; len is the byte
        /// total the callback measures progress against. Each call writes its own header row into
        /// outfile. A dataFormat other than 2 or 4 writes nothing.
        /// </summary>
        public void parseData(StreamWriter outfile,int dataListIndex, byte[] data,int curPackage,int len,Action<int,int,int> action)
        {
            //16位
            if (dataFormat == DATAFORMAT_16BIT)
            {
                outfile.WriteLine(CsvBean.toCsvHead());
                byte[] d16 = new byte[2];
                for (int i = 0; i < data.Length; i += 2)
                {
                    // A little-endian signed 16-bit sample, scaled by dataAmpRatio.
                    // Example: bytes 0x10,0x00 with ratio 0.5 give 8.0.
                    double amp = ((short)(((data[i + 1] & 0xFF) << 8) | (data[i] & 0xFF))) * dataAmpRatio;

                    // 1/sampleRate is the sample interval, and time runs on across segments. With
                    // sampleRate 1e6 and 150 samples a segment, sample 3 of segment 1 lands at 153e-6 s.
                    double time = ((curPackage*data.Length + i) / dataFormat) * (1.0d / sampleRate);

                    String ProId = "";
                    String info = "";

                    fillData(i / dataFormat, data.Length / dataFormat, ref ProId, ref info);

                    outfile.WriteLine(CsvBean.toCSV(ProId, info, time, amp));
                    // Reports this sample's byte offset across all blocks. For example, block 1 of
                    // 300-byte blocks at i = 6 reports 306.
                    action.Invoke(dataListIndex, curPackage * data.Length + i, len);

                }
            }
            //32位
            else if (dataFormat == DATAFORMAT_32BIT)
            {
                outfile.WriteLine(CsvBean.toCsvHead());
                for (int i = 0; i < data.Length; i += 4)
                {
                    // The four bytes form a little-endian signed int, which is scaled by
                    // dataAmpRatio. Bytes 0x00,0x01,0x00,0x00 with ratio 0.5 give 128.0.
                    double amp = (((data[i + 3] & 0xFF) << 24) | ((data[i + 2] & 0xFF) << 16) | ((data[i + 1] & 0xFF) << 8) | (data[i] & 0xFF)) * dataAmpRatio;

                    // Integer division by 4 turns the byte offset into a sample index before it is
                    // multiplied by the interval.
                    double time = ((curPackage*data.Length + i) / dataFormat) * (1.0d / sampleRate);

                    String ProId = "";
                    String info = "";

                    // The index restarts at 0 for each block, so every segment file gets the same
                    // metadata rows.
                    fillData(i / dataFormat, data.Length / dataFormat, ref ProId, ref info);

                    outfile.WriteLine(CsvBean.toCSV(ProId, info, time, amp));
                    action.Invoke(dataListIndex, curPackage * data.Length + i, len);
                }
            }
        }

        /// <summary>
        /// Sets a label and value for indexes 0 to 10; any other index leaves both strings empty.
        /// len is the sample count of the current block.
        /// </summary>
        private void fillData(int index, int len,ref String proId,ref String info)
        {
            switch (index)
            {
                case 0:
                    proId = "GenTime";
                    // The conversion time, not a time read from the header.
                    info = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                    break;
                case 1:
                    proId = "Record Length";
                    info = len + "Points";
                    break;
                case 2:
                    proId = "Sample Interval";
                    // For example, sampleRate 1e6 gives "1E-06s".
                    info = (1.0d / sampleRate) + "s";
                    break;
                case 3:
                    proId = "Trigger Time";
                    info = horPos + "s";
                    break;
                case 4:
                    proId = "Source";
                    info = toChannel();
                    break;
                case 5:
                    proId = "Vertical Units";
                    info = toGetProbeType();
                    break;
                case 6:
                    proId = "Vertical Scale";
                    info = verGear+"";
                    break;
                case 7:
                    proId = "Vertical Offset";
                    info = verPos + "";
                    break;
                case 8:
                    proId = "Horizontal Units";
                    info = "s/grid";
                    break;
                case 9:
                    proId = "Horizontal Scale";
                    info = horGear + "";
                    break;
                case 10:
                    proId = "Probe Atten";
                    info = probeRatio + "";
                    break;
            }
        }

        public String toChannel()
        {
            return chName[channelId];
        }

        public String toGetProbeType()
        {
            return probeTypes[probeType];
        }
    }
}
