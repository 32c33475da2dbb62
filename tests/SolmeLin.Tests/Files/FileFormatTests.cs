/*
 * Round-trips headers through the static FileFormat session. BeginWrite opens an image, and
 * AllocHeader hands back a live header object with its offset (LPHeader). Fields set on that
 * object before EndWrite end up in the stream. Reopen writes the image and reads it back,
 * GetHeader rebuilds a header of a stated kind at an offset, and EndRead closes the session. The
 * session is static, so each test runs these calls in that order and ends its read before the next
 * test begins.
 */
using System.IO;
using SolmeLin.Core.Files;
using Xunit;

namespace SolmeLin.Tests.Files
{
    public class FileFormatTests
    {
        /// <summary>
        /// Ends the write session and starts reading what it wrote.
        /// </summary>
        private static void Reopen()
        {
            var stream = new MemoryStream();
            FileFormat.EndWrite(stream);
            // EndWrite has put the image into the stream, and rewinding to zero lets BeginRead
            // start at its first byte.
            stream.Position = 0;
            FileFormat.BeginRead(stream);
        }

        [Fact]
        public void DVITTableHeaderRoundTrips()
        {
            FileFormat.BeginWrite();
            var located = FileFormat.AllocHeader(FileHeaderTypes.DVITTable);
            var header = (DVITTableHeader)located.Header;
            header.wNetworkID = 3;
            header.wX = 5;
            // 65535 and 0xFFFFFFFF are the largest ushort and uint, so a sign or width slip in
            // either field would change them on the way back.
            header.wY = 65535;
            header.wITType = 2;
            header.wENType = 1;
            header.dwITAddr = 0xFFFFFFFF;
            header.dwENAddr = 100;
            // The fields are assigned after AllocHeader returned, so this checks that their values
            // are taken when the image is written, not when the header is allocated.
            Reopen();

            var read = (DVITTableHeader)FileFormat.GetHeader(located.LPHeader, FileHeaderTypes.DVITTable);
            Assert.Equal(20, read.HeaderSize);
            // Each expected value is boxed with its exact type because object equality also
            // compares types: an int 3 would not equal a ushort 3.
            Assert.Equal(new object[] { (ushort)3, (ushort)5, (ushort)65535, (ushort)2, (ushort)1, 0xFFFFFFFF, 100u },
                new object[] { read.wNetworkID, read.wX, read.wY, read.wITType, read.wENType, read.dwITAddr, read.dwENAddr });
            FileFormat.EndRead();
        }

        /// <summary>
        /// A ladder unit with one operand and its HSCS data (two items walked by HeaderSize), a CALL
        /// table whose name goes to the last slot through index 65535, and a value board whose
        /// HeaderSize is set after it was allocated last, as valueboard's Save does.
        /// </summary>
        [Fact]
        public void HeadersWithStringsAndRunsRoundTrip()
        {
            FileFormat.BeginWrite();
            // The size 6 + 2 * 4 gives two four-byte argument slots, and the read asserts
            // lpArgs.Length is 2; the CALL table below follows the same pattern on an 8-byte base.
            var unit = FileFormat.AllocHeader(FileHeaderTypes.FHT_LADDER, 6 + 2 * 4);
            var unitHeader = (LadderUnitHeader)unit.Header;
            var hscs = FileFormat.AllocHeader(FileHeaderTypes.HSCSLadder);
            // The two items are allocated back to back before any string. That is what lets the
            // read loop reach the second item by adding the first one's HeaderSize.
            var items = new[] { FileFormat.AllocHeader(FileHeaderTypes.HSCSItem), FileFormat.AllocHeader(FileHeaderTypes.HSCSItem) };
            var call = FileFormat.AllocHeader(FileHeaderTypes.CALLTable, 8 + 2 * 4);
            var board = FileFormat.AllocHeader(FileHeaderTypes.ValueBoard);
            var boardHeader = (ValueBoardHeader)board.Header;
            FileFormat.AllocHeaderString(unitHeader, 0, "D100");
            // An argument slot can hold another header's offset instead of a string; here it links
            // the unit to its HSCS data.
            unitHeader.lpArgs[1] = hscs.LPHeader;
            var hscsHeader = (HSCSHeader)hscs.Header;
            hscsHeader.bCounterMode = 2;
            FileFormat.AllocHeaderString(hscsHeader, 0, "D0");
            hscsHeader.dwItemCount = 2;
            // Only the first item's offset is stored, so dwItemCount and the items being
            // contiguous locate the rest.
            hscsHeader.lpItems = items[0].LPHeader;
            FileFormat.AllocHeaderString(items[0].Header, 0, "Y0");
            // A non-ASCII name checks that the string encoding survives the round trip.
            FileFormat.AllocHeaderString(items[0].Header, 1, "中断子程序");
            // A null string reads back as null, not as empty text, as the third entry of the
            // expected array shows.
            FileFormat.AllocHeaderString(items[1].Header, 0, null);
            FileFormat.AllocHeaderString(items[1].Header, 1, "SUB");
            FileFormat.AllocHeaderString(call.Header, 0, "D1");
            FileFormat.AllocHeaderString(call.Header, 65535, "FUNC");
            boardHeader.HeaderSize = 4 * (2 + 2);
            boardHeader.AllocHeaderString(0, "M0");
            boardHeader.AllocHeaderString(1, "D2");
            Reopen();

            // The unit was the first header allocated, so it is read at offset 0.
            var readUnit = (LadderUnitHeader)FileFormat.GetHeader(0, FileHeaderTypes.FHT_LADDER);
            Assert.Equal(2, readUnit.lpArgs.Length);
            Assert.Equal("D100", FileFormat.GetString(readUnit.lpArgs[0]));
            var readHscs = (HSCSHeader)FileFormat.GetHeader(readUnit.lpArgs[1], FileHeaderTypes.HSCSLadder);
            Assert.Equal(2, readHscs.bCounterMode);
            Assert.Equal("D0", readHscs.spCycle.GetString());
            var texts = new string[4];
            int addr = readHscs.lpItems;
            for (int i = 0; i < readHscs.dwItemCount; i++)
            {
                var item = (HSCSItemHeader)FileFormat.GetHeader(addr, FileHeaderTypes.HSCSItem);
                texts[2 * i] = FileFormat.GetString(item.spTarget);
                texts[2 * i + 1] = FileFormat.GetString(item.spCallName);
                // Stepping by the header's own HeaderSize, rather than by a fixed size, keeps the
                // walk right for whatever size this item kind has.
                addr += item.HeaderSize;
            }
            Assert.Equal(new[] { "Y0", "中断子程序", null, "SUB" }, texts);
            var readCall = (CALLTableHeader)FileFormat.GetHeader(call.LPHeader, FileHeaderTypes.CALLTable);
            Assert.Equal(2, readCall.ArgsCount);
            Assert.Equal("FUNC", FileFormat.GetString(readCall.spArgs[1]));
            var readBoard = (ValueBoardHeader)FileFormat.GetHeader(board.LPHeader, FileHeaderTypes.ValueBoard);
            Assert.Equal(new[] { "M0", "D2" }, new[] { readBoard.spValue[0].GetString(), readBoard.spValue[1].GetString() });
            FileFormat.EndRead();
        }

        /// <summary>
        /// TECAMDataSetModel reads any params header as the free kind first to learn its kind; a
        /// shorter mid header at the end of the image must still read.
        /// </summary>
        [Fact]
        public void TECAMParamsReadAsFreeKindGiveTheirKind()
        {
            FileFormat.BeginWrite();
            // The kind field is written by hand, and the free-kind read below depends on it to
            // report TECAM_MID_PARAMS.
            var mid = FileFormat.AllocHeader(FileHeaderTypes.TECAM_MID_PARAMS);
            ((TECAMParamsHeader)mid.Header).dwHeaderType = (int)FileHeaderTypes.TECAM_MID_PARAMS;
            ((TECAMMidParamsHeader)mid.Header).dwMiddleIndex = 7;
            Reopen();

            // This reads the mid header's offset as the free kind, and only the shared base field
            // dwHeaderType is used from the result.
            var any = (TECAMParamsHeader)FileFormat.GetHeader(mid.LPHeader, FileHeaderTypes.TECAM_FREE_PARAMS);
            Assert.Equal(FileHeaderTypes.TECAM_MID_PARAMS, (FileHeaderTypes)any.dwHeaderType);
            // Reading the same offset again as its real kind yields the field only the mid kind
            // has.
            Assert.Equal(7, ((TECAMMidParamsHeader)FileFormat.GetHeader(mid.LPHeader, FileHeaderTypes.TECAM_MID_PARAMS)).dwMiddleIndex);
            FileFormat.EndRead();
        }

        [Fact]
        public void OffsetsThatPointNowhereThrow()
        {
            FileFormat.BeginWrite();
            var located = FileFormat.AllocHeader(FileHeaderTypes.HSCSItem);
            FileFormat.AllocHeaderString(located.Header, 0, "X0");
            Reopen();

            // The offset just past the only header and offset 1000 must both raise
            // InvalidDataException rather than return data.
            Assert.Throws<InvalidDataException>(() => FileFormat.GetHeader(located.Header.HeaderSize, FileHeaderTypes.HSCSItem));
            Assert.Throws<InvalidDataException>(() => FileFormat.GetString(1000));
            FileFormat.EndRead();
        }
    }
}
