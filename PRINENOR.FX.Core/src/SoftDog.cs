/*
 * Wraps the native ViKey library for a USB protection key and uses it to check that a key is
 * present, read its software ID string and read a block of its user data area. The extern
 * declarations bind directly to functions exported by that library. The helper methods call them
 * in the order the device expects: find first, which reports how many keys are attached, then
 * per-key calls by zero-based index, with admin login before the data read. Every native call
 * returns a uint status that is compared with VIKEY_SUCCESS; FindDog and GetSoftID turn a failure
 * into false or an empty string, while ReadData throws.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace PRINENOR.FX.Core
{
    /// <summary>
    /// iKey 520加密狗
    /// </summary>
    public class SoftDog
    {
        // 错误码定义
        private const long VIKEY_SUCCESS = 0;
        /// <summary>
        /// Codes are held as long so that a uint status compares by exact value: the uint is
        /// widened to long, so 0x80000001 from VikeyFind equals VIKEY_ERROR_NO_VIKEY, and
        /// 0xFFFFFFFF equals uint.MaxValue.
        /// </summary>
        private const long VIKEY_ERROR_NO_VIKEY = 0x80000001;
        private const long VIKEY_ERROR_INVALID_PASSWORD = 0x80000002;
        private const long VIKEY_ERROR_NEED_FIND = 0x80000003;
        private const long VIKEY_ERROR_INVALID_INDEX = 0x80000004;
        private const long VIKEY_ERROR_INVALID_VALUE = 0x80000005;
        private const long VIKEY_ERROR_INVALID_KEY = 0x80000006;
        private const long VIKEY_ERROR_GET_VALUE = 0x80000007;
        private const long VIKEY_ERROR_SET_VALUE = 0x80000008;
        private const long VIKEY_ERROR_NO_CHANCE = 0x80000009;
        private const long VIKEY_ERROR_NO_TAUTHORITY = 0x8000000A;
        private const long VIKEY_ERROR_INVALID_ADDR_OR_SIZE = 0x8000000B;
        private const long VIKEY_ERROR_RANDOM = 0x8000000C;
        private const long VIKEY_ERROR_SEED = 0x8000000D;
        private const long VIKEY_ERROR_CONNECTION = 0x8000000E;
        private const long VIKEY_ERROR_CALCULATE = 0x8000000F;
        private const long VIKEY_ERROR_MODULE = 0x80000010;
        private const long VIKEY_ERROR_GENERATE_NEW_PASSWORD = 0x80000011;
        private const long VIKEY_ERROR_ENCRYPT_FAILED = 0x80000012;
        private const long VIKEY_ERROR_DECRYPT_FAILED = 0x80000013;
        private const long VIKEY_ERROR_ALREADY_LOCKED = 0x80000014;
        private const long VIKEY_ERROR_UNKNOWN_COMMAND = 0x80000015;
        private const long VIKEY_ERROR_UNKNOWN_ERROR = 0xFFFFFFFF;

        // 连接加密锁
        private const uint ViKeyAPP = 0;
        /// <summary>
        /// Each type value is one more than the last, giving APP 0, STD 1, NET 2, PRO 3, WEB 4 and
        /// TIME 5.
        /// </summary>
        private const uint ViKeySTD = (ViKeyAPP + 1);
        private const uint ViKeyNET = (ViKeySTD + 1);
        private const uint ViKeyPRO = (ViKeyNET + 1);
        private const uint ViKeyWEB = (ViKeyPRO + 1);
        private const uint ViKeyTIME = (ViKeyWEB + 1);

        // 查找加密狗数量
        [DllImport("ViKey", EntryPoint = "VikeyFind")]
        public static extern uint VikeyFind(ref uint pdwCount);

        // 读取硬件序列号
        [DllImport("ViKey", EntryPoint = "VikeyGetHID")]
        public static extern uint VikeyGetHID(ushort Index, ref uint pdwHID);

        // 读取加密狗类型
        [DllImport("ViKey", EntryPoint = "VikeyGetType")]
        public static extern uint VikeyGetType(ushort Index, ref uint pType);

        // 用户登陆
        [DllImport("ViKey")]
        public static extern uint VikeyUserLogin(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] pUserPassword);

        //管理员登陆
        [DllImport("ViKey")]
        public static extern uint VikeyAdminLogin(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] pAdminPassword);

        // 设置新密码
        [DllImport("ViKey", EntryPoint = "VikeyResetPassword")]
        public static extern uint VikeyResetPassword(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] pNewUserPassword, [MarshalAs(UnmanagedType.LPArray)] byte[] pNewAdminPassword);

        //退出登陆
        [DllImport("ViKey", EntryPoint = "VikeyLogoff")]
        public static extern uint VikeyLogoff(ushort Index);

        // 读加密锁自定义区数据
        [DllImport("ViKey", EntryPoint = "VikeyReadData")]
        public static extern uint VikeyReadData(ushort Index, ushort pStartAddress, ushort pBufferLength, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer);

        // 写加密锁自定义区数据
        [DllImport("ViKey", EntryPoint = "VikeyWriteData")]
        public static extern uint VikeyWriteData(ushort Index, ushort pStartAddress, ushort pBufferLength, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer);

        //返回4个随机数
        [DllImport("ViKey", EntryPoint = "ViKeyRandom")]
        public static extern uint ViKeyRandom(ushort Index, ref ushort pReturn1, ref ushort pReturn2, ref ushort pReturn3, ref ushort pReturn4);

        //种子产生随机数 4个
        [DllImport("ViKey", EntryPoint = "VikeySeed")]
        public static extern uint VikeySeed(ushort Index, ref uint pSeed, ref ushort pReturn1, ref ushort pReturn2, ref ushort pReturn3, ref ushort pReturn4);

        //设置软件ID
        [DllImport("ViKey", EntryPoint = "VikeySetSoftIDString")]
        public static extern uint VikeySetSoftIDString(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] SoftIDString);

        //获取软件ID
        [DllImport("ViKey", EntryPoint = "VikeyGetSoftIDString")]
        public static extern uint VikeyGetSoftIDString(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] SoftIDString);

        //设置模块计数
        [DllImport("ViKey", EntryPoint = "ViKeySetModule")]
        public static extern uint ViKeySetModule(ushort Index, ushort ModelueIndex, ushort pValue, ushort pDecrease);

        //读取模块数量
        [DllImport("ViKey", EntryPoint = "ViKeyCheckModule")]
        public static extern uint ViKeyCheckModule(ushort Index, ushort ModelueIndex, ref ushort pIsZero, ref ushort pCanDecrase);

        //模块功能减1
        [DllImport("ViKey", EntryPoint = "ViKeyDecraseModule")]
        public static extern uint ViKeyDecraseModule(ushort Index, ushort ModelueIndex);

        //设置产品名称
        [DllImport("ViKey", EntryPoint = "VikeySetPtroductName")]
        public static extern uint VikeySetPtroductName(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] szName);

        //获取产品名称
        [DllImport("ViKey", EntryPoint = "VikeyGetPtroductName")]
        public static extern uint VikeyGetPtroductName(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] szName);

        //获得时间戳
        [DllImport("ViKey", EntryPoint = "VikeyGetTime")]
        public static extern uint VikeyGetTime(ushort Index, [MarshalAs(UnmanagedType.LPArray)] byte[] pTime);

        /// <summary>
        /// 是否找到加密狗
        /// </summary>
        /// <returns></returns>
        public static bool FindDog()
        {
            uint hr;

            uint hidCount = 0;

            // Only the returned status decides the result; the key count written into hidCount is
            // not looked at, so any success status gives true.
            hr = VikeyFind(ref hidCount);
            if (hr != VIKEY_SUCCESS)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取软件ID
        /// </summary>
        /// <returns></returns>
        public static string GetSoftID()
        {
            // Eight bytes are passed as the receiving buffer, so the returned string is always
            // eight characters long, and unused bytes come back as NUL characters because, unlike
            // ReadData, nothing strips them here.
            byte[] softId = new byte[8];

            // Index 0 addresses the first key the library reports, and no login is made before the
            // call.
            uint hr = VikeyGetSoftIDString(0, softId);                        
            // A failed call yields an empty string rather than an exception, so callers cannot
            // tell a missing key from an empty ID.
            if (hr != VIKEY_SUCCESS) { return ""; }

            string softIdStr = Encoding.ASCII.GetString(softId);

            return softIdStr;
        }


        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="adminPassword">管理员密码，用于加密狗登录验证</param>
        /// <param name="result">读取出的数据</param>
        public static void ReadData(string adminPassword, out string result)
        {
            // result stays null when the library reports zero keys, because the loop body never
            // runs.
            result = null;

            // 硬件序列号
            uint serialNum = 0;

            uint hidCount = 0;

            uint devType = 0;

            byte[] buffer = new byte[256];

            uint hr;

            ushort i;

            ushort startaddr, buflen;

            string adminPwd = adminPassword;

            // 查找加密狗
            hr = VikeyFind(ref hidCount);
            // Errors here and below are raised as a plain Exception carrying the status in
            // decimal, e.g. 0x80000001 appears as 2147483649.
            if (hr != VIKEY_SUCCESS)
            {
                throw new Exception("查找加密狗错误，错误代码：" + hr.ToString());
            }

            // Every attached key is visited in turn and each one overwrites result, so with two
            // keys the returned data comes from index 1; a failing step on any key throws and ends
            // the whole method.
            for (i = 0; i < hidCount; i++)
            {
                // 获取硬件序列号
                hr = VikeyGetHID(i, ref serialNum);
                if (hr != VIKEY_SUCCESS)
                {
                    throw new Exception("获取硬件序列号错误，错误代码：" + hr.ToString());
                }

                // The type read here is only written to the console; it does not affect which key
                // is read or how.
                hr = VikeyGetType(i, ref devType);
                if (hr != VIKEY_SUCCESS)
                {
                    throw new Exception("获取加密狗类型错误，错误代码：" + hr.ToString());
                }

                Console.WriteLine("获取加密狗类型:" + devType);

                // The password is encoded with the system default code page, so its bytes depend
                // on the machine's locale, and the array is passed as a pointer with no length
                // alongside it.
                buffer = Encoding.Default.GetBytes(adminPwd);
                hr = VikeyAdminLogin(i, buffer);
                if (hr != VIKEY_SUCCESS)
                {
                    throw new Exception("管理员登陆加密狗失败，错误代码：" + hr.ToString());
                }

                // The new array is exactly as long as the 100 bytes requested from address 0 of
                // the user data area.
                buffer = new byte[100];
                startaddr = 0; buflen = 100;
                hr = VikeyReadData(i, startaddr, buflen, buffer);

                if (hr != VIKEY_SUCCESS)
                {
                    throw new Exception("读数据失败，错误代码：" + hr.ToString());
                }
                // 去掉从加密狗中读数据后产生的冗余\0字符
                result = Encoding.ASCII.GetString(buffer).Replace("\0", "");
            }
        }

        /// <summary>
        /// 读取企业信息
        /// </summary>
        /// <returns></returns>
        public static string GetCompanyFromDog()
        {

            throw new Exception("暂未实现！");



        }
    }
}
