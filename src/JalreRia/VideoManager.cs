/*
 * Saves and loads battle replays as one LZ4-compressed blob of length-prefixed sections, in this
 * order: a BinaryFormatter-serialized battle seed, the TDR-packed frame stream copied from a
 * separate frame file, and an optional TDR-packed ranking settlement. SaveVideo builds the blob,
 * and ReadVideo(byte[]) reads it back in the same section order. The path overload of ReadVideo
 * only loads the file's bytes first. While the seed is read, SeedBinder limits which types it may
 * bind. SaveVideoInfo writes a separate small TDR summary of a game, and the class declares no
 * fields, so calls need no order.
 */
using System;
using System.IO;
using GameData;
using Global;
using ProtoBuf;
using protocol;
using cs_relay;
using System.Collections.Generic;
using LitJson;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using tsf4g_tdr_csharp;
using libLockstep;
using BattleLogic;
using GameData.VideoInfo;
using GameModel;

namespace JalreRia
{
    public class VideoManager : LSSingleton<VideoManager>
    {
        /// <summary>
        /// 保存的文件BUFFER格式如下：以长度-数据的形式排列
        /// |Length|Data|Length|Data|Length|Data|
        /// </summary>
        public bool ReadVideo(string filePath, out LSBattleSeedData seed, out Queue<CSFrame> lstFrame, out RankingMatchSettlementData settlement)
        {
            // Out parameters must be set on every return, so null is the failure value here.
            seed = null;
            lstFrame = null;
            settlement = null;
            // A null or empty path returns false without touching the disk.
            if (!string.IsNullOrEmpty(filePath))
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    BinaryReader binaryReader = new BinaryReader(fileStream);
                    byte[] buffers = binaryReader.ReadBytes((Int32)fileStream.Length);
                    binaryReader.Close();
                    fileStream.Close();
                    // The using block still disposes the stream after the byte overload returns.
                    return ReadVideo(buffers, out seed, out lstFrame, out settlement);
                }
            }

            return false;
        }



        /// <summary>
        /// 保存的文件BUFFER格式如下：以长度-数据的形式排列
        /// |Length|Data|Length|Data|Length|Data|
        /// </summary>
        public bool ReadVideo(byte[] buffers, out LSBattleSeedData seed, out Queue<CSFrame> lstFrame, out RankingMatchSettlementData settlement)
        {
            seed = null;
            settlement = null;
            // The queue is created before decoding, so on any failure the caller gets an empty or
            // partly filled queue rather than null.
            lstFrame = new Queue<CSFrame>();

            byte[] uncompressVideoBuffer = new byte[57600000];
            // The decoded output must fit this fixed-size array, and Decode returns how many bytes
            // it wrote.
            int count = LZ4.LZ4Codec.Decode(buffers, 0, buffers.Length, uncompressVideoBuffer, 0, uncompressVideoBuffer.Length);
            if (count > 0)
            {
                // Copying into an exact-size array makes the stream length equal the decoded size,
                // which the settlement check further down relies on.
                byte[] realVideoBuffer = new byte[count];
                Buffer.BlockCopy(uncompressVideoBuffer, 0, realVideoBuffer, 0, count);
                using (MemoryStream memoryStream = new MemoryStream(realVideoBuffer))
                {
                    BinaryReader binaryReader = new BinaryReader(memoryStream);

                    //read seed
                    int seedLength = binaryReader.ReadInt32();
                    // Each section is a 4-byte Int32 length followed by that many bytes, and the
                    // order seed, frames, settlement must match SaveVideo.
                    byte[] seedBuffer = binaryReader.ReadBytes(seedLength);
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder is asked about every type name in the seed bytes, and a refused
                    // type throws SerializationException out of this method rather than returning
                    // false.
                    formatter.Binder = new SeedBinder();
                    MemoryStream seedMemoryStream = new MemoryStream(seedBuffer);
                    // If the root object is not an LSBattleSeedData, `as` leaves seed null while
                    // the method can still return true.
                    seed = formatter.Deserialize(seedMemoryStream) as LSBattleSeedData;
                    seedMemoryStream.Close();

                    //read frame
                    int frameLength = binaryReader.ReadInt32();
                    byte[] frameBuffer = binaryReader.ReadBytes(frameLength);
                    TdrReadBuf readBuff = new TdrReadBuf(ref frameBuffer, frameBuffer.Length);
                    // Frames are packed back to back with no per-frame length; each unpack
                    // advances readBuff, and the loop ends when no bytes remain. An empty frame
                    // section gives an empty queue.
                    while (readBuff.getLeftSize() > 0)
                    {
                        CSFrame frame = new CSFrame();
                        TdrError.ErrorType ret = frame.unpack(ref readBuff, CSFrame.CURRVERSION);
                        if (ret != TdrError.ErrorType.TDR_NO_ERROR)
                        {
                            LSLog.LogError("load frames unpack error: " + ret);
                            // By this point the seed is set and the queue keeps the frames
                            // unpacked before the error.
                            return false;
                        }
                        lstFrame.Enqueue(frame);
                    }
                    // The settlement exists only if bytes remain after both sections. For example,
                    // with 1000 decoded bytes, a 300-byte seed and 600 bytes of frames,
                    // 1000-4-300-4-600 = 92 > 0, so the settlement is read; with 908 decoded bytes
                    // it is skipped.
                    if(realVideoBuffer.Length - 4 - seedLength - 4 - frameLength > 0)
                    {
                        //read settlement.
                        int settlementLength = binaryReader.ReadInt32();
                        byte[] settlementBuffer = binaryReader.ReadBytes(settlementLength);
                        TdrReadBuf settlementReadBuff = new TdrReadBuf(ref settlementBuffer, settlementBuffer.Length);
                        settlement = new RankingMatchSettlementData();
                        TdrError.ErrorType hr = settlement.unpack(ref settlementReadBuff);
                        if(hr != TdrError.ErrorType.TDR_NO_ERROR)
                        {
                            LSLog.LogError("load settlement unpack error: " + hr);
                            return false;
                        }
                    }

                    binaryReader.Close();
                    memoryStream.Close();
                }

                // True is returned even when no settlement section exists, and settlement then
                // stays null.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 保存的文件内容格式如下：以长度-数据的形式排列
        /// |Length|Data|Length|Data|Length|Data|
        /// </summary>
        public bool SaveVideo(string videoBufferPath, LSBattleSeedData seed, RankingMatchSettlementData settlementData, string frameBufferFilePath)
        {
            // FileMode.Create truncates any existing file at once, so a false return still leaves
            // an empty file at this path.
            using (FileStream fileStream = new FileStream(videoBufferPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                int bufferLength = 0;
                //seed
                BinaryFormatter formatter = new BinaryFormatter();
                MemoryStream memoryStream = new MemoryStream();
                formatter.Serialize(memoryStream, (object)seed);
                memoryStream.Seek(0, SeekOrigin.Begin);
                byte[] seedBuffer = memoryStream.GetBuffer();
                // bufferLength adds up every prefix and section size, so totalData can be
                // allocated once at its exact size before copying.
                byte[] seedBufferLength = BitConverter.GetBytes(seedBuffer.Length);
                bufferLength += seedBufferLength.Length;
                bufferLength += seedBuffer.Length;
                memoryStream.Close();

                //Debug
                StreamWriter sw = new StreamWriter(LoggerConfig.FileBasePath + "/seed.txt");
                // Writes the seed bytes as hyphen-separated hex text, replacing seed.txt on each
                // save.
                sw.Write(BitConverter.ToString(seedBuffer));
                sw.Close();

                //frame
                using (FileStream frameBufferFileStream = new FileStream(frameBufferFilePath, FileMode.Open, FileAccess.Read))
                {
                    BinaryReader binaryReader = new BinaryReader(frameBufferFileStream);

                    ulong frameBuffertotalLength = 0;
                    bool isParseSuccess = true;
                    try
                    {
                        // If the frame file has fewer than 8 bytes, ReadUInt64 throws, and the
                        // catch turns that into a false return.
                        frameBuffertotalLength = binaryReader.ReadUInt64();
                    }
                    catch (Exception)
                    {
                        isParseSuccess = false;
                    }

                    if(isParseSuccess)
                    {
                        // Everything after the 8-byte header becomes the frame section unchanged,
                        // so an 8008-byte frame file gives an 8000-byte section that ReadVideo
                        // unpacks frame by frame.
                        byte[] frameBufferBuffer = binaryReader.ReadBytes((int)(frameBufferFileStream.Length - sizeof(UInt64)));
                        byte[] frameBufferBufferLength = BitConverter.GetBytes(frameBufferBuffer.Length);
                        bufferLength += frameBufferBufferLength.Length;
                        bufferLength += frameBufferBuffer.Length;

                        /****************settlementdata**********************************/
                        TdrWriteBuf writeBuffer = null;
                        byte[] settlementLengthBytes = null;
                        if (settlementData != null)
                        {
                            // The settlement is packed into a 1024-byte buffer, and only the bytes
                            // reported by getUsedSize are counted and copied.
                            byte[] settlementDataBuffer = new byte[1024];
                            writeBuffer = new TdrWriteBuf(ref settlementDataBuffer, settlementDataBuffer.Length);
                            TdrError.ErrorType hr = settlementData.pack(ref writeBuffer);
                            if (hr != TdrError.ErrorType.TDR_NO_ERROR)
                            {
                                // A pack error is only logged, and saving goes on with the bytes
                                // used so far.
                                LSLog.LogError("rankingmatchsettlementdata pack error:" + hr); ;
                            }
                            settlementLengthBytes = BitConverter.GetBytes(writeBuffer.getUsedSize());
                            bufferLength += settlementLengthBytes.Length;
                            bufferLength += writeBuffer.getUsedSize();
                        }
                        else
                        {
                            // Without a settlement no third section is written, and ReadVideo
                            // detects this from the remaining length.
                            LSLog.Log(LSLogTag.Record, "save video settlementdata is null");
                        }

                        byte[] totalData = new byte[bufferLength];
                        int totalOffset = 0;

                        Buffer.BlockCopy(seedBufferLength, 0, totalData, 0, seedBufferLength.Length);
                        totalOffset += seedBufferLength.Length;
                        Buffer.BlockCopy(seedBuffer, 0, totalData, totalOffset, seedBuffer.Length);
                        totalOffset += seedBuffer.Length;
                        Buffer.BlockCopy(frameBufferBufferLength, 0, totalData, totalOffset, frameBufferBufferLength.Length);
                        totalOffset += frameBufferBufferLength.Length;
                        Buffer.BlockCopy(frameBufferBuffer, 0, totalData, totalOffset, frameBufferBuffer.Length);
                        totalOffset += frameBufferBuffer.Length;

                        // writeBuffer is non-null exactly when a settlement was given, so the
                        // third section is appended only then.
                        if(writeBuffer != null)
                        {
                            Buffer.BlockCopy(settlementLengthBytes, 0, totalData, totalOffset, settlementLengthBytes.Length);
                            totalOffset += settlementLengthBytes.Length;
                            Buffer.BlockCopy(writeBuffer.getBeginPtr(), 0, totalData, totalOffset, writeBuffer.getUsedSize());
                        }


                        // The whole assembled blob is compressed as one unit, which matches the
                        // single Decode call in ReadVideo.
                        byte[] uncompressBuffer = LZ4Compress.Compress(totalData);

                        binaryReader.Close();
                        frameBufferFileStream.Close();
                        fileStream.Write(uncompressBuffer, 0, uncompressBuffer.Length);
                        fileStream.Close();
                        return true;
                    }
                }
            }
            // Reached only when the frame file's 8-byte header could not be read.
            return false;
        }

        /// <summary>
        /// Builds a VideoFileDetail from the game and its server player list, TDR-packs it into a
        /// 1024-byte buffer and writes only the used bytes. A pack error is logged and the used
        /// bytes are still written.
        /// </summary>
        public void SaveVideoInfo(LSGame game, string videoInfoPath)
        {
            using(FileStream fileStream = new FileStream(videoInfoPath,FileMode.Create,FileAccess.Write,FileShare.Read))
            {
                VideoFileDetail detail = new VideoFileDetail();
                detail.Init(game, game.BattleSeedData.lstPlayersFromServer);
                byte[] infoBuffer = new byte[1024];
                TdrWriteBuf writeBuf = new TdrWriteBuf(ref infoBuffer, infoBuffer.Length);
                TdrError.ErrorType ret = detail.pack(ref writeBuf);
                if(ret != TdrError.ErrorType.TDR_NO_ERROR)
                {
                    LSLog.LogError("battleinfo pack error:" + ret);
                }
                fileStream.Write(writeBuf.getBeginPtr(), 0, writeBuf.getUsedSize());
                fileStream.Close();
            }
        }

        /// <summary>
        /// A replay's seed may name only the seed's own types: its classes, their generic
        /// collections and primitives. Any other type in the file is refused.
        /// </summary>
        private class SeedBinder : SerializationBinder
        {
            /// <summary>
            /// Type.GetType returns null for a name it cannot resolve, so both unresolved and
            /// unlisted types throw instead of binding.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsSeedType(type))
                {
                    throw new SerializationException("replay seed holds a type that is not the seed's: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Checks types recursively. For example, LSHeroSeedData[] and
            /// List&lt;LSPlayerSeedData&gt; pass, and Dictionary&lt;string, LSHeroSeedData&gt;
            /// passes on both arguments, but List&lt;object&gt; fails because object is neither
            /// primitive nor listed.
            /// </summary>
            private static bool IsSeedType(Type type)
            {
                if (type.IsArray)
                {
                    return IsSeedType(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    // Checking the assembly as well as the namespace refuses a generic type in
                    // another assembly that reuses the System.Collections.Generic namespace name.
                    if (type.Namespace != "System.Collections.Generic" || type.Assembly != typeof(List<>).Assembly)
                    {
                        return false;
                    }
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsSeedType(arg))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                // Enums, decimal and DateTime are not primitive types, so a seed holding one of
                // them is refused.
                return type.IsPrimitive || type == typeof(string) || type == typeof(LSBattleSeedData) || type == typeof(LSPlayerSeedData)
                    || type == typeof(LSHeroSeedData) || type == typeof(RoomAngleOfView);
            }
        }
    }
}
