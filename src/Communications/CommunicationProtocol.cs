using System;
using System.Threading;
using CommonNamespace;

namespace Communications
{   
    /// <summary>
    /// Обменивается данными с устройствами, подключенными по одному из каналов связи.
    /// </summary>
    class CommunicationProtocol
    {
        /// <summary>
        /// Стартовый байт PPP.
        /// </summary>
        private const byte MARKER_PPP_START = 126;
        /// <summary>
        /// Конечный байт PPP.
        /// </summary>
        private const byte MARKER_PPP_END = 127;
        /// <summary>
        /// Escape-байт PPP.
        /// </summary>
        private const byte MARKER_PPP_ESC = 125;
        /// <summary>
        /// Байты меньше этого значения экранируются (PPP).
        /// </summary>
        private const byte MARKER_PPP_LESS = 32;
        /// <summary>
        /// Байт замены PPP.
        /// </summary>
        private const byte MARKER_PPP_REPLACE = 125;
        /// <summary>
        /// Маска XOR для экранированных байтов PPP.
        /// </summary>
        private const byte MARKER_PPP_MASK = 32;
        /// <summary>
        /// Стартовый байт Modbus ASCII.
        /// </summary>
        private const byte MARKER_ASCII_START = 58;
        /// <summary>
        /// Первый конечный байт Modbus ASCII.
        /// </summary>
        private const byte MARKER_ASCII_END1 = 13;
        /// <summary>
        /// Второй конечный байт Modbus ASCII.
        /// </summary>
        private const byte MARKER_ASCII_END2 = 10;

        /// <summary>
        /// Канал связи, используемый в данный момент.
        /// </summary>
        internal CommunicationChannel Channel
        {
            get
            {
                return _channel;
            }
        }
        CommunicationChannel _channel;

        /// <summary>
        /// Длинный адрес HART-устройства (5 байт). Если не задан, используется адрес по умолчанию.
        /// </summary>
        public byte[] HartID
        {
            get
            {
                return _hartID;
            }
            set
            {
                // The array is stored by reference, not copied. It must hold at least 5 bytes, and
                // null selects the default address.
                _hartID = value;
            }
        }
        byte[] _hartID;

        /// <summary>
        /// Внутренний буфер передачи/приема.
        /// </summary>
        private Buffers _buf;

        /// <summary>
        /// Номер транзакции (Modbus TCP).
        /// </summary>
        public ushort TransactionId;

        /// <summary>
        /// Код функции HART, используемой для инкапсуляции протокола Modbus (0x7d..0xee - пользовательские функции).
        /// </summary>
        public byte ModbusOverHartFunc
        {
            get
            {
                return _modbusOverHartFunc;
            }
            set
            {
                // The same code is sent in the request and required in the reply.
                _modbusOverHartFunc = value;
            }
        }

        /// <summary>
        /// Служебный массив (для вырезания сигнатуры Modbus ASCII).
        /// </summary>
        private byte[] _fixBuffer = new byte[2];
        /// <summary>
        /// Контролировать правильность транзакции (для Modbus RTU).
        /// </summary>
        private bool _ctrlRtuLogic = true;

        /// <summary>
        /// Параметры HART-протокола (широковещательный адрес, используется для инкапсуляции запросов Modbus в HART peer-to-peer).
        /// </summary>
        private byte[] HART_BRILATO_P2P_SERIAL = new byte[3] { 19, 35, 171 };
        /// <summary>
        /// Поле Function Code HART-пакета, в котором инкапуслирован протокол Modbus.
        /// </summary>
        private byte _modbusOverHartFunc = CommunicationParams.HART_BRILATO_FUNCTION_LEGAL;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="channel">Канал связи, используемый для обмена данными.</param>

        public CommunicationProtocol(CommunicationChannel channel)
        {
            _buf = new Buffers();
            _channel = channel;
            // Copies the shared broadcast serial into this instance's own array, so the shared
            // array is never written through this instance. If the shared array is shorter than 3
            // bytes, the remaining bytes keep their initial values.
            for (int i = 0; i < Math.Min(HART_BRILATO_P2P_SERIAL.Length, CommunicationParams.HART_BRILATO_P2P_SERIAL_BROADCAST.Length); i++)
                HART_BRILATO_P2P_SERIAL[i] = CommunicationParams.HART_BRILATO_P2P_SERIAL_BROADCAST[i];
        }


        /// <summary>
        /// Выполнить передачу данных по каналу связи. Включает в себя трансляцию запроса, ожидание ответа
        /// и анализ ответа по выбранному протоколу.
        /// </summary>
        /// <param name="bufPar">Структура Buffers с параметрами передачи/приема (BFM - MODBUS_RTU или MODBUS_ASCII).</param>
        /// <param name="msTimeout">Таймаут для ожидания квитирования приема (в мс).</param>
        /// <param name="protoType">Тип протокола.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <returns>Код завершения операции.</returns>

        public ILoggerDescription.TypeError Transaction(Buffers bufPar, int msTimeout, 
            CommunicationParams.tProtocol protoType, ref string strLastError)
        {
            // Sends one request, then polls the channel until one of three things happens: a reply
            // passes the protocol check, the channel is stopped, or msTimeout has passed since the
            // write. Analyzers return timeout_error for a partial or non-matching reply, which
            // only keeps the loop reading. A bad reply therefore ends as timeout_error, not as a
            // framing error.
            int i;
            int nBytesRead = 0;
            int nBytesCorrect = 0;
            ILoggerDescription.TypeError err = ILoggerDescription.TypeError.no_error;
            DateTime TimeBefore;
            TimeSpan Span;
            bool TransactionOk = false;

            // Reply bytes accumulate from offset 0 of the internal buffer. Clearing here drops
            // anything left from the previous transaction.
            _buf.RxLength = 0;

            try
            {
                // Подготавливаем пакет для передачи

                if ((err = PrepareBuffer(protoType, bufPar, ref strLastError)) != ILoggerDescription.TypeError.no_error)
                    return err;
                    
                // Пакет подготовлен. Передаем его.

                if ((err = Channel.WriteData(_buf.TxBuffer, _buf.TxLength)) !=  ILoggerDescription.TypeError.no_error)
                {
                    strLastError = Channel.GetStrLastError();
                    return err;
                }

                // Запоминаем текущее время

                TimeBefore = DateTime.Now;

                // Ожидаем квитирования или истечения таймаута ожидания квитирования

                while (true)
                {
                    // Проверяем разницу во времени
                    Span = DateTime.Now - TimeBefore;

                    // Контролируем остановку потока

                    if (Channel.Stop == true)
                    {
                        // Stop is checked before the time limit, so a requested stop reports
                        // commerror_error even when time has also run out.
                        err = ILoggerDescription.TypeError.commerror_error;
                        break;
                    }
                    // Контролируем время
                    if (Span.TotalMilliseconds >= msTimeout)
                    {
                        err = ILoggerDescription.TypeError.timeout_error;
                        break;
                    }

                    // Ждем прихода пакета
                    switch (err = Channel.ReadData(_buf.RxBuffer, _buf.RxLength, ref nBytesRead, msTimeout))
                    {
                        case ILoggerDescription.TypeError.no_error:
                            // Клиент работает в режиме мастера на шине, поэтому для ведомых Modbus-устройств хак
                            // в виде циклического буфера передачи-приема НЕ нужен, т.к. он ТОЧНО формирует
                            // квитирование ТОЛЬКО вместе с передачей запроса !!!

                            // Мы получили какие-то байты, накапливаем их в буфере приема
                            _buf.RxLength += nBytesRead;

                            // Начинаем проверку только в том случае если данных получили больше, 
                            // чем отправили
                            // A reply equal to the request (a Modbus write of one register or
                            // coil) is thus analyzed as it is, not taken for an echo.

                            if (_buf.RxLength > _buf.TxLength)
                            {
                                // Определяем количество совпавших байт

                                for (i = 0; i < _buf.TxLength; ++i)
                                {
                                    // Counts how many leading received bytes equal the sent frame,
                                    // to detect the request read back as echo.
                                    if (_buf.TxBuffer[i] != _buf.RxBuffer[i])
                                        break;
                                }

                                // Можно удалять эхо-хвост из буфера при самом первом
                                // прочтении (не путать с квитированием)

                                if ((i == _buf.TxLength) &&
                                    (_buf.RxLength >= _buf.TxLength))
                                {
                                    // Only a complete echo is removed, and the rest shifts to
                                    // offset 0. Example: an 8-byte request with 15 bytes read
                                    // leaves a 7-byte reply at the start. On a partial match the
                                    // buffer is left as received.
                                    _buf.RxLength -= _buf.TxLength;
                                    Array.Copy(_buf.RxBuffer,_buf.TxLength, _buf.RxBuffer,0, _buf.RxLength);
                                }
                            }

                            // Полученые байты можно анализировать на предмет корректности  

                            if (((err = AnalizeBuffer(protoType, bufPar.RxBuffer, ref nBytesCorrect, ref strLastError) ) == ILoggerDescription.TypeError.no_error))
                            {
                                // The analyzer wrote the decoded reply into bufPar.RxBuffer, not
                                // into the internal buffer, and nBytesCorrect is its length.
                                bufPar.RxLength = nBytesCorrect;
                                TransactionOk = true;
                            }

                            // Если анализ байт вернул ошибку, все равно запомним количество байт, 
                            // которое должно было бы появиться

                            bufPar.RxLength = nBytesCorrect;
                            // Leaves only the switch. The loop ends below only after a successful
                            // check; otherwise it reads more.
                            break;

                        case ILoggerDescription.TypeError.timeout_error:
                            // Пропускаем данную итерацию цикла
                            Thread.Sleep(1);
                            // Only this read timed out. The overall limit is checked at the top of
                            // the loop.
                            continue;

                        case ILoggerDescription.TypeError.commerror_error:
                            // Ошибка системы (например, утерян порт)
                            strLastError = Channel.GetStrLastError();
                            // Channel failures end the transaction at once, without waiting for
                            // msTimeout.
                            return err;

                        case ILoggerDescription.TypeError.logicerror_error:
                            // Возникла какая-то внутренняя ошибка
                            strLastError = Channel.GetStrLastError();
                            return err;
                        default:
                            strLastError = Channel.GetStrLastError();
                            return err;
                    }

                    if (TransactionOk == true)
                        break;

                    Thread.Sleep(1);

                } // Конец цикла ожидания ответа от устройства

            }
            catch (Exception ex)
            {
                // Any exception, such as indexing past the end of a buffer, is reported as
                // logicerror_error with the exception text.
                strLastError = ex.Message;
                err = ILoggerDescription.TypeError.logicerror_error;
                return err;
            }

            return err;
        }


        /// <summary>
        /// Логгер.
        /// </summary>
        internal ILogger Logger
        {
            get
            {
                return _channel.Logger;
            }
        }

        /// <summary>
        /// Подготовить буфер к передаче по выбранному протоколу. Записывает готовый буфер в _buf.TxBuffer.
        /// </summary>
        /// <param name="protoType">Тип протокола.</param>
		/// <param name="bufPar">Описатель структуры буфера.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <returns>Код завершения операции.</returns>
        
        private ILoggerDescription.TypeError PrepareBuffer(CommunicationParams.tProtocol protoType, 
			Buffers bufPar, ref string strLastError)
        {
            // Builds the outgoing frame in _buf.TxBuffer from the caller's request. RTU, ASCII,
            // TCP and HART treat the caller's last two bytes as a CRC slot; PPP frames all bytes
            // as given.
            int i;
            byte nCheckSumm = 0;
            UInt16 uCheckSommCrc = 0;
            UInt16 uPacketLen = 0;
            ILoggerDescription.TypeError err = ILoggerDescription.TypeError.no_error;

			// Every case writes from offset 0. TxLength is also what Transaction uses to match and
			// strip the echo.
			_buf.TxLength = 0;

            try
            {
                switch (protoType)
                {
                    case CommunicationParams.tProtocol.modbusrtu:
                    case CommunicationParams.tProtocol.modbusrtuddd:
                        // RTU протокол
                        Array.Copy(bufPar.TxBuffer, 0, _buf.TxBuffer, 0, bufPar.TxLength);
                        _buf.TxLength = bufPar.TxLength;
                        if (protoType == CommunicationParams.tProtocol.modbusrtuddd)
                        {
                            // The DDD variant overwrites the last two bytes with Crc16DDD over the
                            // rest, low byte first. Example: an 8-byte request gets the checksum
                            // of bytes 0..5 in bytes 6 and 7. Plain RTU is sent unchanged, so its
                            // CRC must already be in place.
                            uCheckSommCrc = CheckSumm.Crc16DDD(_buf.TxBuffer, _buf.TxLength - 2);
                            _buf.TxBuffer[_buf.TxLength - 2] = (byte)(uCheckSommCrc);
                            _buf.TxBuffer[_buf.TxLength - 2 + 1] = (byte)(uCheckSommCrc >> 8);
                        }
                        break;

                    case CommunicationParams.tProtocol.modbusascii:
                        // ASCII протокол, сумма контроля - два последних байта массива buffer
                        uCheckSommCrc = CheckSumm.Crc(bufPar.TxBuffer, bufPar.TxLength - 2);

                        // Вырезаем байты сигнатуры Modbus - первый символ
                        _fixBuffer[0] = (byte)uCheckSommCrc;

                        // Формируем пакет обмена
                        _buf.TxBuffer[_buf.TxLength] = MARKER_ASCII_START; 
                        ++_buf.TxLength;

                        // Each binary byte becomes two output bytes, as the index advances by two.
                        // Example: an 8-byte request gives 1 start byte + 12 + 2 checksum
                        // characters + 2 end bytes = 17 bytes.
                        for (i = 0; i < (bufPar.TxLength - 2); ++i)
                        {
                            CodeConverter.BinByteToAsciiByte(bufPar.TxBuffer, i, _buf.TxBuffer, _buf.TxLength);
                            _buf.TxLength += 2;
                        }

                        // Добавляем хвостовые байты Modbus (дополнительные - без сигнатуры)
                        CodeConverter.BinByteToAsciiByte(_fixBuffer, 0, _buf.TxBuffer, _buf.TxLength);
                        _buf.TxLength += 2;
                        _buf.TxBuffer[_buf.TxLength] = MARKER_ASCII_END1; 
                        ++_buf.TxLength;
                        _buf.TxBuffer[_buf.TxLength] = MARKER_ASCII_END2; 
                        ++_buf.TxLength;
                        break;

                    case CommunicationParams.tProtocol.modbustcp:
                        // Modbus поверх TCP. Добавляем 6 байт заголовка.
                        ++TransactionId;
                        // The length field counts the bytes after the header, and the caller's two
                        // CRC bytes are dropped. Example: an 8-byte request gives length 6 and a
                        // 12-byte frame.
                        uPacketLen = (UInt16)((bufPar.TxLength - 2));
                        _buf.TxBuffer[_buf.TxLength] = (byte)(TransactionId >> 8); ++_buf.TxLength;
                        _buf.TxBuffer[_buf.TxLength] = (byte)TransactionId; ++_buf.TxLength;
                        // Protocol identifier, always zero.
                        _buf.TxBuffer[_buf.TxLength] = 0; ++_buf.TxLength;
                        _buf.TxBuffer[_buf.TxLength] = 0; ++_buf.TxLength;
                        _buf.TxBuffer[_buf.TxLength] = (byte)(uPacketLen >> 8); ++_buf.TxLength;
                        _buf.TxBuffer[_buf.TxLength] = (byte)uPacketLen; ++_buf.TxLength;
                        Array.Copy(bufPar.TxBuffer, 0, _buf.TxBuffer, _buf.TxLength, uPacketLen);
                        _buf.TxLength += uPacketLen;
                        break;

                    case CommunicationParams.tProtocol.ppp:
                        // PPP протокол (без контрольной суммы)
                        _buf.TxBuffer[_buf.TxLength] = MARKER_PPP_START;
                        ++_buf.TxLength;

                        for (i = 0; i < bufPar.TxLength; ++i)
                        {
                            // Bytes equal to a marker or below 32 go out as the escape byte
                            // followed by the value XOR 32, so markers never appear inside the
                            // frame. Example: byte 5 is sent as 125, 37.
                            if ((bufPar.TxBuffer[i] == MARKER_PPP_START) ||
                                (bufPar.TxBuffer[i] == MARKER_PPP_END) ||
                                (bufPar.TxBuffer[i] == MARKER_PPP_ESC) ||
                                (bufPar.TxBuffer[i] < MARKER_PPP_LESS))
                            {
                                _buf.TxBuffer[_buf.TxLength] = MARKER_PPP_REPLACE;
                                ++_buf.TxLength;
                                _buf.TxBuffer[_buf.TxLength] = (byte)(bufPar.TxBuffer[i] ^
                                    MARKER_PPP_MASK);
                                ++_buf.TxLength;
                            }
                            else
                            {
                                _buf.TxBuffer[_buf.TxLength] = bufPar.TxBuffer[i];
                                ++_buf.TxLength;
                            }
                        }

                        _buf.TxBuffer[_buf.TxLength] = MARKER_PPP_END;
                        ++_buf.TxLength;
                        break;

                    case CommunicationParams.tProtocol.hart_peer_to_peer:
                        // HART P2P, адресуем отдельно
                        uCheckSommCrc = CheckSumm.Crc16DDD(bufPar.TxBuffer, bufPar.TxLength - 2);
                        bufPar.TxBuffer[bufPar.TxLength - 2] = (byte)(uCheckSommCrc);
                        bufPar.TxBuffer[bufPar.TxLength - 2 + 1] = (byte)(uCheckSommCrc >> 8);
                        _buf.TxLength = 0;
                        // The frame is five 0xff bytes, the master delimiter, the 5-byte address,
                        // the function code, the byte count, the payload and the XOR checksum.
                        // Example: an 8-byte payload with a 5-byte address gives 22 bytes.
                        for (i = 0; i < 5; i++)//преамбула
                        {
                            _buf.TxBuffer[_buf.TxLength] = 0xff;
                            _buf.TxLength++;
                        }
                        _buf.TxBuffer[_buf.TxLength] = CommunicationParams.HART_MASTER;
                        _buf.TxLength++;
                        if (_hartID == null)
                        {
                            // The default address is HART_BRILATO_ID followed by the per-instance
                            // serial. The reply check expects two ID bytes and three serial bytes.
                            Array.Copy(CommunicationParams.HART_BRILATO_ID
                                    , 0, _buf.TxBuffer, _buf.TxLength, CommunicationParams.HART_BRILATO_ID.Length);
                            _buf.TxLength += CommunicationParams.HART_BRILATO_ID.Length;
                            Array.Copy(HART_BRILATO_P2P_SERIAL
                                    , 0, _buf.TxBuffer, _buf.TxLength, HART_BRILATO_P2P_SERIAL.Length);
                            _buf.TxLength += HART_BRILATO_P2P_SERIAL.Length;
                        }
                        else
                        {
                            // Exactly five bytes are taken from HartID, so it must hold at least
                            // five. A shorter array throws and is reported as logicerror_error.
                            Array.Copy(_hartID
                            , 0, _buf.TxBuffer, _buf.TxLength, 5);
                            _buf.TxLength += 5;
                        }
                        _buf.TxBuffer[_buf.TxLength] = _modbusOverHartFunc;
                        _buf.TxLength++;
                        // The count is a single byte, so the payload must stay within 255 bytes;
                        // the cast keeps only the low byte.
                        _buf.TxBuffer[_buf.TxLength] = (byte)bufPar.TxLength;
                        _buf.TxLength++;
                        Array.Copy(bufPar.TxBuffer, 0, _buf.TxBuffer, _buf.TxLength, bufPar.TxLength);
                        _buf.TxLength += bufPar.TxLength;
                        // Starting at index 1 still includes four 0xff preamble bytes in the XOR.
                        // An even count of 0xff cancels out, so the checksum equals the XOR of the
                        // delimiter through the last payload byte.
                        for (i = 1; i < _buf.TxLength; i++)//без первого преамбульного байта
                            nCheckSumm ^= _buf.TxBuffer[i];
                        _buf.TxBuffer[_buf.TxLength] = nCheckSumm;
                        _buf.TxLength++;
                        break;

                    default:
                        // An unknown protocol fails before anything is sent.
                        strLastError = StringProvider.GetString("UnknownProtocolType");
                        err = ILoggerDescription.TypeError.logicerror_error;
                        break;
                }

            }
            catch (Exception ex)
            {
                strLastError = ex.Message;
                err = ILoggerDescription.TypeError.logicerror_error;
            }

            return err;
        }

        /// <summary>
        /// Анализировать буфер по выбранному протоколу.
        /// </summary>
        /// <param name="protoType">Тип протокола.</param>
        /// <param name="buffer">Буфер, который необходимо анализировать.</param>
        /// <param name="nBytesRead">Количество корректных байтов.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <returns>Код завершения операции.</returns>
        
        private ILoggerDescription.TypeError AnalizeBuffer(CommunicationParams.tProtocol protoType, 
            byte[] buffer, ref int nBytesRead, ref string strLastError)
        {         
            // Dispatches to the parser for protoType. Parsers read the internal receive buffer and
            // write the result into buffer. Their timeout_error means the reply is not complete or
            // not matching yet.
            ILoggerDescription.TypeError errCode = ILoggerDescription.TypeError.timeout_error;

            try
            {
                switch (protoType)
                {
                    case CommunicationParams.tProtocol.modbusrtu:
                    case CommunicationParams.tProtocol.modbusrtuddd:
                        // Проверки по сумме контроля. Все в этом блоке

                        errCode = AnalizeBuffer_ModbusRTU(buffer, ref nBytesRead, ref strLastError, (protoType == CommunicationParams.tProtocol.modbusrtuddd));

                        break;

                    case CommunicationParams.tProtocol.modbusascii:
                        // Для этого протокола

                        errCode = AnalizeBuffer_ModbusASCII(buffer, ref nBytesRead, ref strLastError);

                        break;

                    case CommunicationParams.tProtocol.modbustcp:
                        // Для TCP протокола
                        errCode = AnalizeBuffer_ModbusTCP(buffer, ref nBytesRead, ref strLastError);
                        break;

                    case CommunicationParams.tProtocol.ppp:
                        // Обработка запроса, в ответе которого PPP протокол

                        errCode = AnalizeBuffer_PPP(buffer, ref nBytesRead, ref strLastError);

                        break;
                    case CommunicationParams.tProtocol.hart_peer_to_peer:
                        // HART replies always carry a Modbus frame checked with Crc16DDD.
                        errCode = AnalizeBuffer_HartP2P(buffer, ref nBytesRead, ref strLastError, true);
                        break;
                    default:
                        strLastError = StringProvider.GetString("UnknownProtocolType");
                        errCode = ILoggerDescription.TypeError.logicerror_error;
                        break;
                }

            }
            catch (Exception ex)
            {
                strLastError = ex.Message;
                errCode = ILoggerDescription.TypeError.logicerror_error;
            }

            return errCode;

        }

        /// <summary>
        /// Анализировать буфер по протоколу Modbus RTU.
        /// </summary>
        /// <param name="buffer">Буфер, который необходимо анализировать.</param>
        /// <param name="nBytesRead">Количество корректных байтов.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <param name="rtuddd">Использовать Crc16DDD для проверки контрольной суммы.</param>
        /// <returns>Код завершения операции.</returns>

        private ILoggerDescription.TypeError AnalizeBuffer_ModbusRTU(byte[] buffer, ref int nBytesRead, ref string strLastError, bool rtuddd)
        {
            // Checks the accumulated reply against the request still in _buf.TxBuffer. The CRC
            // must match and, when _ctrlRtuLogic is set, so must the length expected for the
            // request's function code. On success the whole frame, CRC included, is copied to
            // buffer.
            bool match = false;
            UInt16 crcC;
            UInt16 crcR;
            UInt16 regQty;
            ILoggerDescription.TypeError errCode = ILoggerDescription.TypeError.timeout_error;

            if (_buf.RxLength >= 5)
            {
                // Минимальный размер Modbus пакета 5 байт 
                if (rtuddd == false)
                    crcC = CheckSumm.Crc16(_buf.RxBuffer, _buf.RxLength - 2);
                else
                    crcC = CheckSumm.Crc16DDD(_buf.RxBuffer, _buf.RxLength - 2);
                // BitConverter reads in host byte order, which on little-endian hosts is low byte
                // first, as Modbus RTU sends its CRC.
                crcR = BitConverter.ToUInt16(_buf.RxBuffer, _buf.RxLength - 2);

                // Определяем корректность контрольной суммы
                if (crcC == crcR)
                {
                    //Возвращаем что получилось, не разбирая полученные данные
                    if (!_ctrlRtuLogic)
                    {
                        errCode = ILoggerDescription.TypeError.no_error;
                        Array.Copy(_buf.RxBuffer, 0, buffer, 0, _buf.RxLength);
                        nBytesRead = _buf.RxLength;
                    }
                    else
                    {
                        switch (_buf.TxBuffer[1])//код функции
                        {
                            case 3://чтение holding-регистров
                            case 4://чтение input-регистров
                                // A function byte with the high bit set is an exception reply,
                                // accepted at any length that passed the CRC.
                                if ((_buf.RxBuffer[1] & 0x80) > 0)
                                {
                                    match = true;
                                }
                                else
                                {
                                    // The quantity comes from request bytes 4..5, big-endian. A
                                    // reply is address, function, byte count, two bytes per
                                    // register and CRC, so 10 registers give 25 bytes.
                                    regQty = (UInt16)((_buf.TxBuffer[4] << 8) + _buf.TxBuffer[4 + 1]);
                                    if (_buf.RxLength == (regQty * 2 + 5))
                                        match = true;
                                }
                                break;

                            case 16://запись нескольких регистров
                                if ((_buf.RxBuffer[1] & 0x80) > 0)
                                {
                                    match = true;
                                }
                                else if (_buf.RxLength == 8)
                                {
                                    // A normal reply to function 16 is accepted only at 8 bytes:
                                    // address, function, start, quantity and CRC.
                                    match = true;
                                }
                                break;
                            case 72://запрос конфигурации
                                // Request bytes 12..13 must reappear as reply bytes 4..5;
                                // otherwise the reply is not accepted.
                                if (_buf.TxBuffer[12] == _buf.RxBuffer[4] &&
                                    _buf.TxBuffer[13] == _buf.RxBuffer[5])//logger address match logger answer address
                                {
                                    if ((_buf.RxBuffer[1] & 0x80) > 0)
                                    {
                                        match = true;
                                    }
                                    else
                                    {
                                        regQty = (UInt16)((_buf.TxBuffer[4] << 8) + _buf.TxBuffer[4 + 1]);
                                        if (regQty == 0)
                                        {
                                            if (_buf.RxLength == 8)
                                                match = true;
                                        }
                                        else
                                        {
                                            // A zero quantity expects 8 bytes. Otherwise the
                                            // expected length is 8 plus two per register, so 4
                                            // registers give 16 bytes.
                                            if (_buf.RxLength == (regQty * 2 + 8))
                                                match = true;
                                        }
                                    }
                                }
                                break;
                            default:
                                // Other function codes are accepted on the CRC alone.
                                match = true;
                                break;
                        }
                        // A frame with a good CRC but an unexpected length still returns
                        // timeout_error, so Transaction keeps reading.
                        if (match)
                        {
                            errCode = ILoggerDescription.TypeError.no_error;
                            Array.Copy(_buf.RxBuffer, 0, buffer, 0, _buf.RxLength);
                            nBytesRead = _buf.RxLength;
                        }
                    }

                } // Конкретность контрольной суммы

            }
            return errCode;
        }

        /// <summary>
        /// Анализировать буфер по протоколу Modbus ASCII.
        /// </summary>
        /// <param name="buffer">Буфер, который необходимо анализировать.</param>
        /// <param name="nBytesRead">Количество корректных байтов.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <returns>Код завершения операции.</returns>        

        private ILoggerDescription.TypeError AnalizeBuffer_ModbusASCII(byte[] buffer, ref int nBytesRead, ref string strLastError)
        {
            // Finds a start marker followed by both end bytes and decodes the characters between
            // them. The last decoded byte is the checksum of the others.
            int nState = 0;
            int i;
            int nStart = -1;
            int nEnd = -1;
            int nLen;
            UInt16 crcC;
            UInt16 crcR;
            ILoggerDescription.TypeError errCode = ILoggerDescription.TypeError.timeout_error;

            if (_buf.RxLength >= 5)
            {
                // Минимальный размер Modbus пакета 5 байт

                for (i = 0; i < _buf.RxLength; ++i)
                {
                    switch (_buf.RxBuffer[i])
                    {
                        // A later start marker restarts the frame, dropping whatever came before
                        // it.
                        case MARKER_ASCII_START:
                            nState = 1;
                            nStart = i;
                            break;

                        case MARKER_ASCII_END1:
                            // После стартового байта вместе с ним присутствует MARKER_ASCII_END1, MARKER_ASCII_END2
                            // нужно  проверить только стартовый байт

                            if (nState != 1) continue;
                            nState = 2;
                            break;

                        case MARKER_ASCII_END2:
                            // Обработка байта MARKER_ASCII_END2

                            if (nState == 2)
                            {
                                nState = 3;
                                nEnd = i;
                            }

                            break;
                    }
                }

                // Проверяем заголовок и копируем и преобразуем данные

                if ((nState == 3) && (nStart != -1) && (nEnd != -1) && (nEnd > nStart))
                {
                    // These are the characters between the start marker and the first end byte.
                    // Example: start at 0 and the second end byte at 16 give 14 characters, which
                    // decode to 7 bytes, the last one the checksum of the first 6.
                    nLen = nEnd - nStart - 2;

                    // Преобразуем ASCII байты в бинарные

                    nBytesRead = 0;

                    for (i = 0; i < nLen; i += 2)
                    {
                        // Two characters per byte, read from just past the start marker.
                        CodeConverter.AsciiByteToBinByte(_buf.RxBuffer, nStart + 1 + i, buffer, nBytesRead);
                        ++nBytesRead;
                    }

                    // Определяем контрольную сумму

                    crcC = CheckSumm.Crc(buffer, nBytesRead - 1);
                    // nBytesRead keeps the decoded length even when the checksum fails.
                    crcR = buffer[nBytesRead - 1];

                    // Контролируем контрольную сумму

                    if (crcC == crcR) errCode = ILoggerDescription.TypeError.no_error;
                }
            }

            return errCode;

        }

        /// <summary>
        /// Анализировать буфер по протоколу Modbus TCP.
        /// </summary>
        /// <param name="buffer">Буфер, который необходимо анализировать.</param>
        /// <param name="nBytesRead">Количество корректных байтов.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <returns>Код завершения операции.</returns>        

        private ILoggerDescription.TypeError AnalizeBuffer_ModbusTCP(byte[] buffer, ref int nBytesRead, ref string strLastError)
        {
            UInt16 uTransId;
            UInt16 uPacketLen;
            ILoggerDescription.TypeError errCode = ILoggerDescription.TypeError.timeout_error;

            // Needs the 6-byte header first. Bytes 0..1 are the transaction id and bytes 4..5
            // count the bytes after the header, both big-endian.
            if (_buf.RxLength >= 6)
            {
                // Минимальный размер Modbus пакета 6 байт

                uTransId = (UInt16)((_buf.RxBuffer[0] << 8) + _buf.RxBuffer[1]);
                uPacketLen = (UInt16)((_buf.RxBuffer[4] << 8) + _buf.RxBuffer[5]);

                // Проверяем номер транзакции  

                if ((_buf.RxLength >= (6 + uPacketLen)) && (uTransId == TransactionId))
                {
                    // Reached only when the whole announced payload has arrived and the id equals
                    // the current TransactionId. A reply to an earlier request keeps the loop
                    // waiting.
                    errCode = ILoggerDescription.TypeError.no_error;
                    // Only the payload after the header is returned; any further received bytes
                    // are left out.
                    Array.Copy(_buf.RxBuffer, 6, buffer, 0, uPacketLen);
                    nBytesRead = uPacketLen;
                }
            }

            return errCode;

        }

        /// <summary>
        /// Анализировать буфер по протоколу PPP.
        /// </summary>
        /// <param name="buffer">Буфер, который необходимо анализировать.</param>
        /// <param name="nBytesRead">Количество корректных байтов.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <returns>Код завершения операции.</returns>

        private ILoggerDescription.TypeError AnalizeBuffer_PPP(byte[] buffer, ref int nBytesRead, ref string strLastError)
        {
            // Decodes the frame between the latest start marker and the first end marker after it,
            // undoing escapes. It then checks CRC16 over all but the last two decoded bytes, which
            // hold the CRC.
            int nState = 0;
            int i;
            int nStart = -1;
            int nEnd = -1;
            int nLen;
            UInt16 crcC;
            UInt16 crcR;
            ILoggerDescription.TypeError errCode = ILoggerDescription.TypeError.timeout_error;

            if (_buf.RxLength > 3)
            {
                for (i = 0; i < _buf.RxLength; ++i)
                {
                    if (_buf.RxBuffer[i] == MARKER_PPP_START)
                    {
                        nState = 1;
                        nStart = i;
                    }
                    else if (_buf.RxBuffer[i] == MARKER_PPP_END)
                    {
                        // Only the first end marker after the latest start closes the frame.
                        if (nState == 1)
                        {
                            nState = 2;
                            nEnd = i;
                        }
                    }
                }

                // Анализируем заголовок и копируем данные

                if ((nState == 2) && (nStart != -1) && (nEnd != -1) && (nEnd > nStart))
                {
                    // Bytes strictly between the markers, still escaped.
                    nLen = nEnd - nStart - 1;

                    nBytesRead = 0;

                    // Анализируем необходимость преобразования

                    for (i = 0; i < nLen; ++i)
                    {
                        if (_buf.RxBuffer[nStart + 1 + i] == MARKER_PPP_ESC)
                        {
                            // The escape byte and the byte after it decode to one byte, that byte
                            // XOR 32, and the loop skips the pair. Example: 125, 37 decode to 5.
                            buffer[nBytesRead] = (byte)(_buf.RxBuffer[nStart + 1 + i + 1] ^ 
                                MARKER_PPP_MASK);
                            ++nBytesRead;
                            ++i;
                        }
                        else
                        {
                            buffer[nBytesRead] = _buf.RxBuffer[nStart + 1 + i];
                            ++nBytesRead;
                        }
                    }

                    // Определяем контрольную сумму

                    crcC = CheckSumm.Crc16(buffer, nBytesRead - 2);
                    // Host byte order, low byte first on little-endian hosts.
                    crcR = BitConverter.ToUInt16(buffer, nBytesRead - 2);

                    // Контролируем контрольную сумму

                    if (crcC == crcR) errCode = ILoggerDescription.TypeError.no_error;
                }

            }

            return errCode;

        }

        /// <summary>
        /// Анализировать входящий буфер по протоколу HART Peer-to-Peer (инкапсуляция Modbus).
        /// </summary>
        /// <param name="buffer">Буфер, который необходимо анализировать (результат будет складываться в него).</param>
        /// <param name="nBytesRead">Количество корректных байтов.</param>
        /// <param name="strLastError">Описание ошибки (если произошла).</param>
        /// <param name="rtuddd">Использовать Crc16DDD для проверки контрольной суммы вложенного пакета.</param>
        /// <returns>Код завершения операции.</returns>

        private ILoggerDescription.TypeError AnalizeBuffer_HartP2P(byte[] buffer, ref int nBytesRead, ref string strLastError, bool rtuddd)
        {
            bool resync = false;//флаг поиска идентификатора извещения, без разницы к какому
            bool rcmd = false;
            bool rmode = false;
            int i;
            int ids = -1;//начало хартового идентификатора
            int ide, cnt;//начало инкапсулированного в HART ModbusRTU пакета
            ILoggerDescription.TypeError errCode = ILoggerDescription.TypeError.timeout_error;
            byte[] req = { 0xff, 0xff, 0xff, CommunicationParams.HART_SLAVE };//преамбула, начало HART-запроса (только устройства), ищем на входе
            byte[] reqSmartField = new byte[5];

            byte Checksum = 0;
            byte[] recHartID = new byte[5];
            if (_hartID != null) //адрес задан явно
            {
                // HartID must hold at least 5 bytes. A shorter array throws here, and
                // AnalizeBuffer reports it as logicerror_error.
                Array.Copy(_hartID, 0, recHartID, 0, recHartID.Length);
                resync = false;
            }
            else //адрес по умолчанию
            {
                // Without HartID the expected address is built like the default request address:
                // two bytes of HART_BRILATO_ID, then three bytes of the per-instance serial.
                Array.Copy(CommunicationParams.HART_BRILATO_ID
                                        , 0, recHartID, 0, 2);
                Array.Copy(HART_BRILATO_P2P_SERIAL
                                        , 0, recHartID, 2, 3);
                resync = true;
            }


            if (_buf.RxLength >= 9)
            {
                // Looks for three preamble bytes followed by the slave delimiter. Only the first
                // match is used, and ids ends on the delimiter, so the address starts at ids + 1.
                for (i = 0; i < _buf.RxLength - req.Length + 1; i++)//проверить полный запрос
                {
                    if (CommonNamespace.Common.CompareArrays(req, 0, _buf.RxBuffer, i, req.Length))
                    {
                        ids = i + req.Length - 1;
                        break;
                    }
                }
                if (ids != -1)
                {
                    ide = ids + 1;
                    rcmd = CompareLongHARTAddr(recHartID, 0, _buf.RxBuffer, ide, recHartID.Length);
                    // With an explicit HartID only that address is accepted. Without one, a reply
                    // whose address equals reqSmartField is accepted as well.
                    if (resync == false)
                        rmode = false;
                    else
                        rmode = CommonNamespace.Common.CompareArrays(reqSmartField, 0, _buf.RxBuffer, ide, reqSmartField.Length);
                    if (rcmd || rmode)//if preambule, HART cmd found
                    {
                        ide += 5;
                        // Replies with another function code are ignored, and reading continues
                        // until the timeout.
                        if (_buf.RxBuffer[ide] == _modbusOverHartFunc)
                        {
                            ide++;//NumBytes byte
                            cnt = _buf.RxBuffer[ide];
                            ide++;
                            // From the delimiter at ids come the delimiter, five address bytes,
                            // the function code and the byte count (8 bytes), then cnt payload
                            // bytes and one XOR checksum byte. For cnt = 10 at least ids + 19
                            // bytes must have arrived; fewer returns timeout_error, so the caller
                            // keeps reading.
                            if (ids + 8 + cnt + 1 <= _buf.RxLength)//enouth data in the buf for RTU modbus + checksum
                            {
                                Checksum = 0;
                                // The checksum covers the 8 + cnt bytes starting at the delimiter
                                // and is compared with the byte right after them.
                                for (i = 0; i < 8 + cnt; i++)
                                    Checksum ^= _buf.RxBuffer[ids + i];
                                if (Checksum == _buf.RxBuffer[ids + 8 + cnt])//match HART checksum
                                {
                                    // The first two payload bytes are skipped. The remaining cnt -
                                    // 2 bytes move to the start of the receive buffer and RxLength
                                    // shrinks to match, so the RTU check below sees only the
                                    // carried Modbus frame. For cnt = 10 that is 8 bytes taken
                                    // from ids + 10.
                                    if (cnt > 2)//собственно Modbus пакет внутри HART
                                    {
                                        byte[] modbusFrame = new byte[cnt - 2];
                                        Array.Copy(_buf.RxBuffer, ids + 8 + 2, modbusFrame, 0, modbusFrame.Length);
                                        Array.Copy(modbusFrame, 0, _buf.RxBuffer, 0, modbusFrame.Length);
                                        _buf.RxLength = modbusFrame.Length;
                                    }
                                    return AnalizeBuffer_ModbusRTU(buffer, ref nBytesRead, ref strLastError, rtuddd);
                                }
                            }
                        }
                    }
                }
            }
            return errCode;
        }
        /// <summary>
        /// проверка адреса в модбас-конверте, инкапсулирующем запрос к прибору
        /// </summary>
        /// <param name="ar1">адрес запроса</param>
        /// <param name="offset1">смещение начала запроса в массиве</param>
        /// <param name="ar2">полный длинный адрес прибора</param>
        /// <param name="offset2">смещение начала адреса прибора в массиве принятых данных</param>
        /// <param name="length">длина массива</param>
        static public bool CompareLongHARTAddr(byte[] ar1, int offset1, byte[] ar2, int offset2, int length)
        {
            // Compares length bytes. In the first byte only the low six bits count, so its top two
            // bits may differ. An index past either array gives false instead of throwing.
            try
            {
                for (int i = 0; i < length; i++)
                {
                    byte mask = (byte)(i == 0 ? 0x3f : 0xff);
                    if ((ar1[offset1 + i] & mask) != (ar2[offset2 + i] & mask))
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
