using Gurock.SmartInspect;
using Npgsql;
using System;
using System.Data.Common;

namespace Common
{
    //Этот класс определяет поведение процедуры отмены чтения данных при диспоузе объекта
    //1) Если данные прочитаны все полностью, то диспос объекта просто закроет NpgsqlDataReader
    //2) Если данные читаются небольшими кусками, которые требуют отмены досрочной, то нужно использовать Dispose в контектсе using
    //при диспосе универсального объекта запустится процедура NpgsqlCommand.Cancel() - у базы данных будет отменен сценарий чтения
    public class CancelableDataReaderProxy : IDisposable
    {
        private readonly NpgsqlCommand _cmd;
        public readonly NpgsqlDataReader Dr;

        /// <summary>
        /// Runs the command and keeps its reader open until Dispose.
        /// </summary>
        public CancelableDataReaderProxy(NpgsqlCommand cmd)
        {
            _cmd = cmd;
            Dr = cmd.ExecuteReader();
        }

        public void Dispose()
        {
            // This Read consumes one row. If more rows remain, the server query is cancelled
            // instead of reading everything to the end.
            if (Dr.Read())
            {
                // Errors from cancelling an unfinished read are swallowed so that Dispose does not
                // throw.
                try
                {
                    _cmd.Cancel();
                    _cmd.Dispose();
                    Dr.Close();
                }
                catch (Exception e)
                {
                }
            }
            else
            {
                Dr.Close();
                _cmd.Dispose();
            }
        }
    }
}
