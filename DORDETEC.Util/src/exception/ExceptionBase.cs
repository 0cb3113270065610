/*
 * An exception whose message comes from an ExceptionCodeInfo; it keeps that object in CodeInfo so
 * a catcher can read the numeric code.
 */
using System;

namespace DORDETEC.Util.exception
{
    /// <summary>
    /// 异常基类,信息取自错误码
    /// </summary>
    public class ExceptionBase : Exception
    {
        public ExceptionBase(Info.ExceptionCodeInfo codeinfo) : base(codeinfo.Message)
        {
            CodeInfo = codeinfo;
        }
        /// <summary>
        /// 错误码信息
        /// </summary>
        public Info.ExceptionCodeInfo CodeInfo { get; private set; }
    }
}
