/*
 * Reads the safety-settings file from a device through the server connection and turns it into a
 * list of SafetyParameter objects ready for display or printing. The raw bytes are unpacked as a
 * UFF container, and the payload of its end-and-non-UFF section is parsed by
 * Utils.ParseSafetyViewFile. Each parameter then gets its display name, unit and enumeration item
 * name from ParameterPropertiesReader. ReadSafetyView returns a success flag with the list, while
 * ReadSafetyViewParListAsync shows a progress dialog, runs ReadSafetyViewParList on a worker
 * thread and always returns a list, empty on failure. ParameterPropertiesReader is not set by the
 * constructor and must be assigned before either read, since the name lookups use it without a
 * null check.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SafetySetting2.Managers;
using SafetySetting2.Models;
using SafetySetting2.ViewModel.Printing;
using UffTool;
using UffTool.UffSections;

namespace SafetySetting2.ViewModel.Printing
{
    /// <summary>
    /// 服务器读取安全配置工具类
    /// </summary>
    public class SafetyConfigurationReader : ISafetyConfigurationReader
    {
        #region 字段
        /// <summary>
        /// 本地化翻译提供器
        /// </summary>
        private readonly ILocalizationProvider _localizationProvider;
        /// <summary>
        /// 日志记录
        /// </summary>
        private readonly ICustomLogger _logger;
        /// <summary>
        /// 进度条窗口
        /// </summary>
        private readonly IProgressWindow _progressDialog;
        /// <summary>
        /// 服务器连接对象
        /// </summary>
        private readonly IServer _server;

        /// <summary>
        /// 参数属性读取器(设备配置 XML)
        /// </summary>
        private IParameterPropertiesReader _parameterPropertiesReader;
        #endregion

        #region 构造函数
        /// <summary>
        /// Only stores the dependencies without checking them; a null server is handled later by
        /// the read methods returning an empty result.
        /// </summary>
        public SafetyConfigurationReader(ICustomLogger logger,
            IServer server,
            ILocalizationProvider localizationProvider,
            IProgressWindow progressDialog)
        {
            _logger = logger;
            _localizationProvider = localizationProvider;
            _progressDialog = progressDialog;
            _server = server;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 参数属性读取器
        /// </summary>
        public IParameterPropertiesReader ParameterPropertiesReader
        {
            // This property is the only way the reader field gets a value, so callers must set it
            // between construction and the first read.
            get => _parameterPropertiesReader;
            set => _parameterPropertiesReader = value;
        }
        /// <summary>
        /// 服务器连接对象
        /// </summary>
        public IServer Server => _server;
        #endregion

        #region 方法
        /// <summary>
        /// 通用读取安全配置文件方法
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <param name="node">设备号</param>
        /// <returns>是否读取成功和参数</returns>
        public (bool, List<SafetyParameter>) ReadSafetyView(int channel, int node)
        {
            //临时结果变量
            var tempPar = new List<SafetyParameter>();
            // The outer catch turns any unexpected exception, including one from an unassigned
            // ParameterPropertiesReader, into a failed result with an empty list.
            try
            {
                //——1. 合法性检查
                if (_server == null)
                {
                    return (false, tempPar);
                }

                //——2. 从设备端读取数据
                byte[] data = null;
                // A return code of 0 means success; any other code, a null buffer or an empty
                // buffer is treated as failure without logging.
                var ret = _server.ReadFile(channel, node, "", SafetyConstants.SafetySettingFileName, out data);
                if (!ret.Equals(0) || data == null || data.Length == 0)
                {
                    return (false, tempPar);
                }

                // A deserialization error is only logged and execution continues, so whether the
                // read fails is decided by the section checks that follow.
                var uf = new UffContainer();
                //——3. UFF 解码
                {
                    using (var memoryStream = new MemoryStream(data))
                    {
                        try
                        {
                            uf.DeSerialize(memoryStream, false);
                        }
                        catch (Exception e)
                        {
                            _logger.Error(@"要打印的安全配置文件无法读取，" + e.Message);
                        }
                    }
                }

                //获取非UFF部分
                var nonUff = uf.SectionList.FirstOrDefault(o => o is UffNonUffDataInfo);
                // This section only has to be present; its contents are not used, and the
                // parameter bytes come from the end-and-non-UFF section below.
                if (!(nonUff is UffNonUffDataInfo))
                {
                    _logger.Error($@"打印安全配置文件时，安全配置文件为空。");
                    return (false, tempPar);
                }

                //获取非UFF参数部分
                var endUff = uf.SectionList.FirstOrDefault(o => o is UffEndAndNonUffData);
                if (!(endUff is UffEndAndNonUffData))
                {
                    _logger.Error(@"打印安全配置文件时，安全配置文件为空。");
                    return (false, tempPar);
                }

                //UFF 内部的纯文本内容（安全文件）
                var data1 = ((UffEndAndNonUffData)endUff).UncompressedPayload.ToArray();
                // An empty payload counts as failure here, and nothing is logged.
                if (data1.Length == 0)
                {
                    return (false, tempPar);
                }

                //——4. 解析为 SafetyView 列表
                var writableValues = new List<SafetyParameter>();
                // ParseSafetyViewFile fills writableValues itself and reports through its return
                // value whether the payload had a valid format.
                if (Utils.ParseSafetyViewFile(writableValues, data1))
                {
                    //——5. 遍历每个参数，对于标量型参数，补充其显示名和单位
                    foreach (var item in writableValues)
                    {
                        // Every parameter is marked disabled so the view shows it as read-only.
                        item.IsDisabled = true; //参数名无编辑框，默认是否可用取否

                        // Group entries only need a caption, so unit and value lookups are skipped
                        // for them.
                        if (item.IsGroup)
                        {
                            // 组参数获取友好名称
                            item.Name = ParameterPropertiesReader.GetGroupName(item.Target, item.Group);
                        }
                        else
                        {
                            // 非组参数获取友好名称
                            item.Name = ParameterPropertiesReader.GetName(item.Target, item.Group, item.Index);
                            // The unit text is looked up from the raw unit code stored in the
                            // file.
                            item.Unit = ParameterPropertiesReader.GetUnitName(item.Target, item.UnitRaw);

                            // 枚举型参数获取列表项
                            try
                            {
                                // ValueType 0 is handled as an enumeration. For example, a raw
                                // value of 3 becomes a ParameterItem with Value 3 and the name
                                // returned by GetListItemName for 3, and that name replaces
                                // item.Value, so the list holds exactly one entry.
                                if ((int)item.ValueType == 0)
                                {
                                    var pair = new ParameterItem() { Value = (int)item.ValueAsObject };
                                    pair.Name = ParameterPropertiesReader.GetListItemName(item.Target, item.Group, item.Index, pair.Value);
                                    item.ValueNameList.Add(pair);
                                    item.Value = pair.Name;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure here, such as the cast to int failing, only affects
                                // this parameter: it keeps its name and unit, and the loop goes on
                                // to the next one.
                                _logger.Error(string.Format(@"读取安全配置文件时出错，{0}", ex));
                            }
                        }
                    }
                }
                else
                {
                    //——6. 解析失败，清空结果变量
                    _logger.Warn(@"安全设定文件Safety.bin格式不对。");
                    // A fresh empty list is returned, so the caller gets an empty list either way.
                    return (false, new List<SafetyParameter>());
                }

                // On success the parsed list itself is returned, including items whose enumeration
                // lookup failed.
                return (true, writableValues);
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format(@"读取安全配置文件时出错，{0}", ex));
                return (false, tempPar);
            }
        }

        /// <summary>
        /// 异步读取安全配置文件方法
        /// 供打印流程直接 await，无需手动创建 Task/GUI
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <param name="node">设备号</param>
        /// <returns>参数列表（可能为空）</returns>
        public async Task<List<SafetyParameter>> ReadSafetyViewParListAsync(int channel, int node)
        {
            // With no server, the method returns at once and no dialog is shown.
            if (_server == null)
            {
                return new List<SafetyParameter>();
            }
            // The message is translated before display, and the buttons are hidden on the next
            // line, so the user cannot dismiss the dialog while the read runs.
            _progressDialog.CreateDialog(_localizationProvider.GetTranslation(@"正在获取监控面板安全界面参数..."), System.Windows.Visibility.Hidden, System.Windows.Visibility.Visible, false);
            _progressDialog.ShowButtons = Core.Lib.Interface.DialogEnums.ButtonShowType.None;
            _progressDialog.Show();
            try
            {
                // Task.Run moves the blocking file read and parsing off the calling thread.
                // Exceptions from the private method, for example from an unassigned
                // ParameterPropertiesReader, arrive here and become an empty list.
                return await Task.Run(() => ReadSafetyViewParList(channel, node));
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format(@"读取安全配置文件时出错，{0}", ex));
                return new List<SafetyParameter>();
            }
            finally
            {
                // The dialog is closed on every path after it was shown, whether the read
                // succeeded or threw.
                _progressDialog.Close();
            }

        }

        /// <summary>
        /// 专门供打印使用的解析方法，返回参数列表而不是 ValueTuple
        /// 仅去掉成功/失败返回码，
        /// 保证调用方拿到的一直是参数列表（可能为空）
        /// </summary>
        /// <param name="channel">通道号</param>
        /// <param name="node">设备号</param>
        /// <returns>解析后的参数列表</returns>
        private List<SafetyParameter> ReadSafetyViewParList(int channel, int node)
        {
            //——1. 从设备端读取数据
            byte[] data = null;
            // Unlike ReadSafetyView, this method has no catch of its own, so any exception thrown
            // here goes to ReadSafetyViewParListAsync; a failed read is logged with the channel
            // and node.
            var ret = _server.ReadFile(channel, node, "", SafetyConstants.SafetySettingFileName, out data);
            if (!ret.Equals(0) || data == null || data.Length == 0)
            {
                _logger.Warn($@"打印安全配置文件时，读取安全配置文件失败。通道号：{channel}，设备号：{node}");
                return new List<SafetyParameter>();
            }

            //——2. UFF 解码
            var uf = new UffContainer();
            {
                using (var memoryStream = new MemoryStream(data))
                {
                    try
                    {
                        uf.DeSerialize(memoryStream, false);
                    }
                    catch (Exception ex)
                    {
                        // As in ReadSafetyView, the error is logged and the section checks below
                        // decide the outcome.
                        _logger.Error(@"打印安全配置文件时，安全配置文件解析失败" + ex.Message);
                    }
                }
            }

            //——3. 获取 UFF 部分
            var nonUff = uf.SectionList.FirstOrDefault(o => o is UffNonUffDataInfo);
            if (!(nonUff is UffNonUffDataInfo))
            {
                _logger.Error(@"打印安全配置文件时，安全配置文件为空。");
                return new List<SafetyParameter>();
            }

            //——4. 获取非UFF参数部分
            var endUff = uf.SectionList.FirstOrDefault(o => o is UffEndAndNonUffData);
            // The type pattern also binds the section to end, so no separate cast is needed before
            // reading the payload.
            if (!(endUff is UffEndAndNonUffData end))
            {
                _logger.Error(@"打印安全配置文件时，安全配置文件为空。");
                return new List<SafetyParameter>();
            }

            var innerData = end.UncompressedPayload.ToArray();
            if (innerData.Length == 0)
            {
                return new List<SafetyParameter>();
            }

            //——5. 解析为 SafetyView 列表
            var writableValues = new List<SafetyParameter>();
            // The result list stays empty unless parsing succeeds, which keeps the "always a list"
            // contract.
            var tempList = new List<SafetyParameter>();
            if (Utils.ParseSafetyViewFile(writableValues, innerData))
            {
                foreach (var item in writableValues)
                {
                    item.IsDisabled = true; //参数名无编辑框，默认是否可用取否
                    if (item.IsGroup)
                    {
                        item.Name = ParameterPropertiesReader.GetGroupName(item.Target, item.Group);
                    }
                    else
                    {
                        item.Name = ParameterPropertiesReader.GetName(item.Target, item.Group, item.Index);
                        item.Unit = ParameterPropertiesReader.GetUnitName(item.Target, item.UnitRaw);

                        try
                        {
                            // The same enumeration rule as in ReadSafetyView: a raw value of type
                            // 0 is replaced by its list item name.
                            if ((int)item.ValueType == 0)
                            {
                                var pair = new ParameterItem() { Value = (int)item.ValueAsObject };
                                pair.Name = ParameterPropertiesReader.GetListItemName(item.Target, item.Group, item.Index, pair.Value);
                                item.ValueNameList.Add(pair);
                                item.Value = pair.Name;
                            }
                        }
                        catch (Exception e)
                        {
                            // Only the message is logged here, not the full exception, and
                            // processing continues with the next parameter.
                            _logger.Error(e.Message);
                        }
                    }
                }

                //——6. 复制到结果列表
                foreach (var item in writableValues)
                {
                    // The same SafetyParameter instances are added, not copies, so later changes
                    // to them show through both lists.
                    tempList.Add(item);
                }
            }
            else
            {
                //——7. 解析失败，清空结果
                tempList.Clear();
            }

            // An empty list stands for every failure, so callers cannot tell a failed read from a
            // file with no parameters.
            return tempList;
        }
        #endregion
    }
}
