/*
 * Computes the CRC-16 used by Modbus RTU (reflected polynomial 0xA001, start value 0xFFFF) over
 * byte arrays. The code either returns the two check bytes, appends them to a copy of a frame, or
 * verifies a frame whose last two bytes hold them. All three put the low CRC byte first, so a
 * frame built by addCrc16 passes CRCCheckResult.
 */
using System.Linq;

namespace Modbus_Gateway_Tools.Models
{

    /// <summary>
    /// 帮助类
    /// </summary>
    public class CRC16
    {
        /// <summary>
        /// 采用循环冗余校验算法(CRC)计算校验码，并转为字节类型
        /// </summary>
        public static byte[] CRC16Calculate(byte[] data)
        {
            // Stays {0, 0} if the loop throws; a null data array ends that way, since the
            // NullReferenceException is caught below.
            byte[] ret = new byte[2];
            try
            {
                int poly = 0xA001;
                int CRCResult = 0xFFFF;
                for (int i = 0; i < data.Length; ++i)
                {
                    // Each byte is folded into the low eight bits, then shifted out bit by bit; a
                    // 1 shifted out applies the polynomial.
                    CRCResult = CRCResult ^ data[i];
                    for (int j = 0; j < 8; ++j)
                    {
                        if ((CRCResult & 0x0001) == 1)
                        {
                            CRCResult >>= 1;
                            CRCResult ^= poly;
                        }
                        else
                        {
                            CRCResult >>= 1;
                        }
                    }
                }

                // Low byte first: a CRC of 0x1234 gives {0x34, 0x12}.
                ret[0] = (byte)(CRCResult & 0xFF);
                ret[1] = (byte)(CRCResult >> 8);
            }
            catch (System.SystemException ex)
            {
            }

            return ret;
        }

        /// <summary>
        /// crc16 增加的校验位
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] addCrc16(byte[] data)
        {
            // Same computation as CRC16Calculate but without the catch, so a null array throws to
            // the caller.
            int poly = 0xA001;
            int CRCResult = 0xFFFF;
            for (int i = 0; i < data.Length; ++i)
            {
                CRCResult = CRCResult ^ data[i];
                for (int j = 0; j < 8; ++j)
                {
                    if ((CRCResult & 0x0001) == 1)
                    {
                        CRCResult >>= 1;
                        CRCResult ^= poly;
                    }
                    else
                    {
                        CRCResult >>= 1;
                    }
                }
            }

            //new 数据，长度+2
            byte[] ret = new byte[data.Length + 2];
            for (int i = 0; i < data.Length; i++)
            {
                ret[i] = data[i];
            }
            ret[ret.Length - 2] = (byte)(CRCResult & 0xFF);
            ret[ret.Length - 1] = (byte)(CRCResult >> 8);
            return ret;
        }

        public static bool CRCCheckResult(byte[] cmd)
        {
            try
            {
                // Fewer than four bytes is rejected before slicing, which leaves at least two data
                // bytes ahead of the two CRC bytes.
                if (cmd.Count() < 4)
                {
                    return false;
                }
                byte[] data = new byte[cmd.Length - 2];
                byte[] CRC = new byte[2] { cmd[cmd.Length - 2], cmd[cmd.Length - 1] };
                for (int i = 0; i < cmd.Length - 2; i++)
                {
                    data[i] = cmd[i];
                }
                byte[] tempCRC = CRC16Calculate(data);
                if (tempCRC[0] == CRC[0] && tempCRC[1] == CRC[1])
                {
                    return true;
                }
            }
            catch (System.SystemException ex)
            {
            }

            return false;
        }


    }
}
