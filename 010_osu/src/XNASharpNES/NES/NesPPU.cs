using System;

namespace XNASharpNES.NES
{
	public class NesPPU
	{
		private bool executeNMIonVBlank;
		/// <summary>
		/// Holds 0xFF after RestartPPU. Only the first control register write after a restart
		/// latches it from bit 6, storing 1 when that bit is clear; later writes leave it alone.
		/// </summary>
		private byte ppuMaster;
		private int spriteSize; //8 or 16 pixels
		/// <summary>
		/// Pattern table base for background tiles, 0x0000 or 0x1000, added to the tile number
		/// times 16 in FetchBackgroundForDot.
		/// </summary>
		public int backgroundAddress;
		/// <summary>
		/// Sprite pattern base, used only for 8-pixel sprites; 16-pixel sprites take their table
		/// from bit 0 of the tile index instead.
		/// </summary>
		public int spriteAddress;
		/// <summary>
		/// Added to loopyV after every VRAM data read or write, so 1 steps across a nametable row
		/// and 32 steps down a column.
		/// </summary>
		private int ppuAddressIncrement;
		/// <summary>
		/// When set, ReadPaletteRam keeps only bits 4–5 of every palette entry.
		/// </summary>
		private bool monochromeDisplay;
		/// <summary>
		/// When false, GetBackgroundPixel returns transparent for x 0–7; noSpriteClipping does the
		/// same for sprites.
		/// </summary>
		private bool noBackgroundClipping;
		private bool noSpriteClipping;
		/// <summary>
		/// If either of these is true, StepPpuDot runs all fetch, evaluation and scroll work; if
		/// both are false, only vblank timing and backdrop pixels remain.
		/// </summary>
		public bool backgroundVisible;
		public bool spritesVisible;
		private int ppuColor;

		// used to control PPU
		private struct SpriteUnit
		{
			public bool Active;
			/// <summary>
			/// Set only when this slot came from primary OAM entry 0, the one case that can set
			/// sprite0Hit.
			/// </summary>
			public bool Sprite0;
			public bool BehindBackground;
			/// <summary>
			/// Counts down one per visible dot until it reaches 0; from then on PatternLo and
			/// PatternHi shift left each dot, so bit 7 is always the pixel being drawn.
			/// </summary>
			public byte XCounter;
			public byte Palette;
			public byte PatternLo;
			public byte PatternHi;
		}

		/// <summary>
		/// spriteUnits drive the line being drawn while nextSpriteUnits is filled during dots
		/// 257–320; SwapSpriteUnits exchanges the two arrays at every line end.
		/// </summary>
		private SpriteUnit[] spriteUnits = new SpriteUnit[8];
		private SpriteUnit[] nextSpriteUnits = new SpriteUnit[8];

		// Background fetch pipeline.
		private ushort bgPatternShiftLo;
		/// <summary>
		/// The high byte holds the tile being drawn and the low byte the next one, reloaded at
		/// fetch phase 7. One left shift per dot moves the pixels up and fineX picks the bit to
		/// read from the top, so eight shifts carry the next tile into the high byte.
		/// </summary>
		private ushort bgPatternShiftHi;
		/// <summary>
		/// Each palette bit is spread to 0xFF or 0x00 so it stays aligned with the pattern bits
		/// under the same fineX mask.
		/// </summary>
		private ushort bgAttribShiftLo;
		private ushort bgAttribShiftHi;

		/// <summary>
		/// Latches filled by fetch phases 0, 2, 4 and 6 and moved into the shifters at phase 7.
		/// </summary>
		private byte nextTileId;
		private byte nextTileAttrib;
		private byte nextTileLsb;
		private byte nextTileMsb;
		/// <summary>
		/// Sampled once at dot 0 of each visible line and used for every pixel where both layers
		/// are transparent.
		/// </summary>
		private short currentBackdropColor;

		// Sprite evaluation state for the next scanline.
		private byte[] secondaryOam = new byte[32];
		/// <summary>
		/// The primary OAM sprite number copied into each of the eight secondary slots, or -1 when
		/// the slot is empty; FetchSpriteUnitForSlot uses it to spot sprite 0.
		/// </summary>
		private int[] secondaryOamPrimaryIndex = new int[8];
		/// <summary>
		/// The line being evaluated, always one past currentScanline.
		/// </summary>
		private int spriteEvalLine;
		/// <summary>
		/// spriteEvalN is the primary sprite 0–63 and spriteEvalM the byte 0–3 within it;
		/// spriteEvalTemp carries the byte read on an odd dot to the write on the next even dot.
		/// </summary>
		private int spriteEvalN;
		private int spriteEvalM;
		private int secondaryOamIndex;
		private byte spriteEvalTemp;
		private bool spriteEvalCopying;
		private bool spriteEvalFull;
		private bool spriteEvalDone;
		/// <summary>
		/// spriteSize is latched at dot 1, so a control write partway through the line does not
		/// change the range test for the line being evaluated.
		/// </summary>
		private int spriteEvalSize;

		// ppu memory map
		public byte[] nameTables;
		/// <summary>
		/// Holds 64 sprites of 4 bytes each, ordered Y, tile, attributes, X, as
		/// FetchSpriteUnitForSlot reads them back from secondary OAM.
		/// </summary>
		private byte[] spriteRam;

		// PPU registers
		private uint spriteRamAddress; // byte
		/// <summary>
		/// Stored as 0x80 or 0, and spriteOverflowFlag as 0x20 or 0, so both can be ORed straight
		/// into the status byte.
		/// </summary>
		private byte vblankFlag;
		private byte sprite0Hit;
		private byte spriteOverflowFlag;
		/// <summary>
		/// The last value written to or read from a register; the status read returns its low five
		/// bits.
		/// </summary>
		private byte ppuOpenBus;
		/// <summary>
		/// The byte returned by the next VRAM data read below 0x3F00, which makes those reads lag
		/// one access behind.
		/// </summary>
		private byte vramReadBuffer;

		// Emulator status
		private int frameCounter;
		private NesEngine myEngine;

		// Loopy internal registers used by $2005/$2006 writes.
		private ushort loopyV;
		/// <summary>
		/// loopyV and loopyT share one layout: bits 0–4 coarse X, 5–9 coarse Y, 10–11 nametable
		/// select, 12–14 fine Y.
		/// </summary>
		private ushort loopyT;
		private byte fineX;
		/// <summary>
		/// Write toggle shared by the scroll and address registers; the status read resets it so
		/// the next write counts as a first write.
		/// </summary>
		private bool loopyW;
		/// <summary>
		/// The NMI condition as of the last check, kept so that only a change from false to true
		/// raises an NMI.
		/// </summary>
		private bool nmiLine;
		public bool oddFrame;
		public int currentScanline;
		public int currentDot;

		/// <summary>
		/// Returns the open bus value without the side effects of a register read.
		/// </summary>
		public byte PeekOpenBus()
		{
			return ppuOpenBus;
		}

		public int FrameCounter
		{
			get { return frameCounter; }
		}

		public void Control_Register_1_Write(byte data)
		{
			ppuOpenBus = data;
			executeNMIonVBlank = ((data & 0x80) != 0) ? true : false; //bit 7
			spriteSize = ((data & 0x20) != 0) ? 16 : 8; //bit 5
			backgroundAddress = ((data & 0x10) != 0) ? 0x1000 : 0x0000; //bit 4
			spriteAddress = ((data & 0x08) != 0) ? 0x1000 : 0x0000; //bit 3
			ppuAddressIncrement = ((data & 0x04) != 0) ? 32 : 1; //bit 2
			// Bits 0–1 land in nametable bits 10–11 of loopyT, so data 0x02 gives 0x0800; loopyV
			// picks them up at the next horizontal or vertical copy.
			loopyT = (ushort)((loopyT & 0xF3FF) | ((data & 0x03) << 10));
			if (ppuMaster == 0xFF)
			{
				ppuMaster = (byte)(((data & 0x40) == 0) ? 1 : 0); //bit 6
			}
			// Re-checked here so that enabling NMI while vblankFlag is already set raises an NMI
			// at once.
			UpdateNmiLine();
		}

		//bits are as follows
		//[BACKGROUND COLOR], [SPRITE_VISIBLE], [BACKGROUND_VISIBLE],
		//[LEFT_SPRITE_CLIPPING_OFF], [LEFT_BACKGROUND_CLIPPING_OFF], [DISPLAY_TYPE], [DISPLAY_TYPE]
		public void Control_Register_2_Write(byte data)
		{
			ppuOpenBus = data;
			monochromeDisplay = ((data & 0x01) != 0) ? true : false; //bit 0
			noBackgroundClipping = ((data & 0x02) != 0) ? true : false; //bit 1
			noSpriteClipping = ((data & 0x04) != 0) ? true : false; //bit 2
			backgroundVisible = ((data & 0x08) != 0) ? true : false; //bit 3
			spritesVisible = ((data & 0x10) != 0) ? true : false; //bit 4
			ppuColor = (data & 0xE0) >> 5; //bits 7,6,5
		}

		public void SpriteRam_Address_Register_Write(byte data)
		{
			ppuOpenBus = data;
			spriteRamAddress = data;
		}

		public void VRAM_Address_Register_1_Write(byte data)
		{
			ppuOpenBus = data;
			// On the first write the low three bits become fineX and the upper five coarse X, so
			// 0x7D gives fineX 5 and coarse X 15.
			if (!loopyW)
			{
				fineX = (byte)(data & 0x07);
				loopyT = (ushort)((loopyT & 0x7FE0) | (data >> 3));
				loopyW = true;
				return;
			}

			// On the second write the low three bits go to fine Y (bits 12–14) and the upper five
			// to coarse Y (bits 5–9), while mask 0x0C1F keeps the nametable and coarse X; 0x5E
			// gives fine Y 6 and coarse Y 11.
			loopyT = (ushort)((loopyT & 0x0C1F) | ((data & 0x07) << 12) | ((data & 0xF8) << 2));
			loopyW = false;
		}

		public void VRAM_Address_Register_2_Write(byte data)
		{
			ppuOpenBus = data;
			if (!loopyW)
			{
				// The first write sets bits 8–13 from the low six bits and clears bit 14, so 0x23
				// gives a high byte of 0x23.
				loopyT = (ushort)((loopyT & 0x00FF) | ((data & 0x3F) << 8));
				loopyW = true;
				return;
			}

			loopyT = (ushort)((loopyT & 0x7F00) | data);
			// Only the second write copies t into v, so the new address takes effect once both
			// halves have arrived.
			loopyV = loopyT;
			loopyW = false;
		}

		public void VRAM_IO_Register_Write(byte data)
		{
			ppuOpenBus = data;
			// The write goes through the 14-bit mask, while the increment wraps at 15 bits
			// (0x7FFF).
			WritePPUMemory(loopyV & 0x3FFF, data);
			loopyV = (ushort)((loopyV + ppuAddressIncrement) & 0x7FFF);
		}

		public byte Status_Register_Read()
		{
			// Bit 7 is vblank, bit 6 the sprite-0 hit, bit 5 overflow, and bits 0–4 come from open
			// bus; with vblank set, no hit and open bus 0x1F the result is 0x9F.
			byte returnValue = (byte)(ppuOpenBus & 0x1F);
			returnValue |= vblankFlag;
			if (sprite0Hit != 0)
			{
				returnValue |= 0x40;
			}
			returnValue |= spriteOverflowFlag;
			ppuOpenBus = returnValue;
			// Reading clears vblank and the write toggle, and UpdateNmiLine drops the line so the
			// next vblank start is a fresh rising edge.
			vblankFlag = 0;
			loopyW = false;
			UpdateNmiLine();
			return returnValue;
		}

		public byte VRAM_IO_Register_Read()
		{
			int address = loopyV & 0x3FFF;
			byte returnValue;

			// Below 0x3F00 the read returns the buffered byte and then refills the buffer, so the
			// first read after setting an address returns the old buffer.
			if (address < 0x3F00)
			{
				returnValue = vramReadBuffer;
				vramReadBuffer = ReadPPUMemory(address);
			}
			else
			{
				// Palette reads answer at once, with bits 6–7 taken from open bus; the buffer
				// still loads the nametable byte underneath, so 0x3F05 loads from 0x2F05.
				byte palette = ReadPaletteRam(address);
				returnValue = (byte)((ppuOpenBus & 0xC0) | (palette & 0x3F));
				vramReadBuffer = ReadPPUMemory(address - 0x1000);
			}

			loopyV = (ushort)((loopyV + ppuAddressIncrement) & 0x7FFF);
			ppuOpenBus = returnValue;
			return returnValue;
		}

		public void SpriteRam_IO_Register_Write(byte data)
		{
			ppuOpenBus = data;
			// The address auto-increments and wraps at 256, so writes past 0xFF continue at 0.
			spriteRam[spriteRamAddress & 0xFF] = data;
			spriteRamAddress = (spriteRamAddress + 1) & 0xFF;
		}

		public byte SpriteRam_IO_Register_Read()
		{
			// Reads leave spriteRamAddress unchanged.
			byte returnValue = spriteRam[spriteRamAddress & 0xFF];
			ppuOpenBus = returnValue;

			return returnValue;
		}

		/// <summary>
		/// Copies the 256-byte CPU page at data × 0x100 (data 0x02 reads 0x0200–0x02FF) into OAM,
		/// starting at spriteRamAddress and wrapping, and leaves spriteRamAddress where it was.
		/// </summary>
		public void SpriteRam_DMA_Begin(byte data)
		{
			int i;
			ushort base_offset = (ushort)(data << 8);
			for (i = 0; i < 256; i++)
			{
				spriteRam[((int)spriteRamAddress + i) & 0xFF] = myEngine.ReadMemory8((ushort)(base_offset + i));
			}
		}

		/// <summary>
		/// Sets nmi_pending only on a rising edge of NMI-enable and vblank taken together; it never
		/// clears nmi_pending.
		/// </summary>
		private void UpdateNmiLine()
		{
			bool newLine = executeNMIonVBlank && vblankFlag != 0;
			if (newLine && !nmiLine)
			{
				myEngine.my6502.nmi_pending = true;
			}

			nmiLine = newLine;
		}

		private bool SpriteInRangeRawY(byte rawY, int evalLine)
		{
			int topOffset = rawY + 1;
			return topOffset <= evalLine && evalLine < topOffset + spriteEvalSize;
		}

		private void ClearSpriteUnits(SpriteUnit[] units)
		{
			for (int i = 0; i < 8; i++)
			{
				units[i].Active = false;
				units[i].Sprite0 = false;
				units[i].BehindBackground = false;
				units[i].XCounter = 0;
				units[i].Palette = 0;
				units[i].PatternLo = 0;
				units[i].PatternHi = 0;
			}
		}

		private void BeginSpriteEvaluationPhase(bool doEvaluation)
		{
			secondaryOamIndex = 0;
			spriteEvalN = 0;
			spriteEvalM = 0;
			spriteEvalTemp = 0;
			spriteEvalCopying = false;
			spriteEvalFull = false;
			spriteEvalDone = !doEvaluation;
			spriteEvalLine = currentScanline + 1;
			spriteEvalSize = spriteSize;

			for (int i = 0; i < 8; i++)
			{
				secondaryOamPrimaryIndex[i] = -1;
			}
		}

		/// <summary>
		/// Runs on dots 1–64 and clears byte (dot/2)−1 on each even dot, so dot 2 clears byte 0 and
		/// dot 64 clears byte 31; a slot's index resets along with its first byte.
		/// </summary>
		private void StepSecondaryOamClear()
		{
			if ((currentDot & 1) != 0)
			{
				return;
			}

			int idx = (currentDot >> 1) - 1;
			if (idx < 0 || idx >= 32)
			{
				return;
			}

			secondaryOam[idx] = 0xFF;
			if ((idx & 3) == 0)
			{
				secondaryOamPrimaryIndex[idx >> 2] = -1;
			}
		}

		/// <summary>
		/// Odd dots read OAM into spriteEvalTemp and even dots act on it, giving 96 read/write
		/// pairs over dots 65–256. Each sprite's Y is copied and, if in range, its next three bytes
		/// follow; once 32 bytes are filled, only the overflow test runs.
		/// </summary>
		private void StepSpriteEvaluationDot()
		{
			if (spriteEvalDone)
			{
				return;
			}

			if ((currentDot & 1) != 0)
			{
				if (spriteEvalCopying)
				{
					spriteEvalTemp = spriteRam[spriteEvalN * 4 + spriteEvalM];
					return;
				}

				if (!spriteEvalFull)
				{
					spriteEvalTemp = spriteRam[spriteEvalN * 4];
					return;
				}

				spriteEvalTemp = spriteRam[spriteEvalN * 4 + spriteEvalM];
				return;
			}

			if (spriteEvalCopying)
			{
				if (secondaryOamIndex < 32)
				{
					secondaryOam[secondaryOamIndex++] = spriteEvalTemp;
				}

				spriteEvalM++;
				if (spriteEvalM >= 4)
				{
					spriteEvalCopying = false;
					spriteEvalM = 0;
					spriteEvalN++;

					// After the eighth copied sprite, secondary OAM is full and only the overflow
					// search remains.
					if (secondaryOamIndex >= 32)
					{
						spriteEvalFull = true;
					}

					if (spriteEvalN >= 64)
					{
						spriteEvalDone = true;
					}
				}
				return;
			}

			if (!spriteEvalFull)
			{
				int slot = secondaryOamIndex >> 2;
				if (secondaryOamIndex < 32)
				{
					// The Y byte is stored even when it is out of range; secondaryOamIndex does
					// not advance, so the next in-range sprite overwrites it.
					secondaryOam[secondaryOamIndex] = spriteEvalTemp;
				}

				if (SpriteInRangeRawY(spriteEvalTemp, spriteEvalLine))
				{
					if (slot < 8)
					{
						secondaryOamPrimaryIndex[slot] = spriteEvalN;
					}

					// For an in-range sprite, the primary index is recorded and bytes 1–3 are
					// copied over the next three pairs before evaluation moves to the next sprite.
					secondaryOamIndex++;
					spriteEvalCopying = true;
					spriteEvalM = 1;
				}
				else
				{
					spriteEvalN++;
					if (spriteEvalN >= 64)
					{
						spriteEvalDone = true;
					}
				}
				return;
			}

			// Once secondary OAM is full, the byte at n*4+m is tested as a Y value, and a miss
			// advances both n and m, so a test of byte 40 (n 10, m 0) is followed by a test of
			// byte 45.
			if (SpriteInRangeRawY(spriteEvalTemp, spriteEvalLine))
			{
				// A hit sets the overflow bit 0x20 and ends evaluation for this line.
				spriteOverflowFlag = 0x20;
				spriteEvalDone = true;
			}
			else
			{
				spriteEvalN++;
				spriteEvalM = (spriteEvalM + 1) & 3;
				if (spriteEvalN >= 64)
				{
					spriteEvalDone = true;
				}
			}
		}

		private void BeginSpriteFetchForNextScanline()
		{
			// Clearing first leaves every slot inactive unless FetchSpriteUnitForSlot fills it.
			ClearSpriteUnits(nextSpriteUnits);
		}

		private void FetchSpriteUnitForSlot(int slot)
		{
			if (slot < 0 || slot >= 8)
			{
				return;
			}

			int oamIndex = slot * 4;
			byte spriteY = secondaryOam[oamIndex];
			byte tileIndex = secondaryOam[oamIndex + 1];
			byte attributes = secondaryOam[oamIndex + 2];
			byte spriteX = secondaryOam[oamIndex + 3];

			if (spriteY == 0xFF)
			{
				return;
			}

			int fetchLine = currentScanline + 1;
			if (currentScanline == 261)
			{
				fetchLine = 0;
			}

			byte row1;
			byte row2;
			bool behind;
			bool flip;

			if (!TryFetchSpritePatternRowFromEntry(
				spriteY, tileIndex, attributes, fetchLine,
				out row1, out row2, out behind, out flip))
			{
				return;
			}

			// Horizontal flip reverses both bytes so that bit 7 is always the leftmost pixel
			// drawn.
			if (flip)
			{
				row1 = ReverseByte(row1);
				row2 = ReverseByte(row2);
			}

			nextSpriteUnits[slot].Active = true;
			nextSpriteUnits[slot].Sprite0 = (secondaryOamPrimaryIndex[slot] == 0);
			nextSpriteUnits[slot].BehindBackground = behind;
			nextSpriteUnits[slot].XCounter = spriteX;
			nextSpriteUnits[slot].Palette = (byte)(attributes & 0x03);
			nextSpriteUnits[slot].PatternLo = row1;
			nextSpriteUnits[slot].PatternHi = row2;
		}

		private void SwapSpriteUnits()
		{
			// Runs at the end of every line, whether or not rendering is on.
			SpriteUnit[] tmp = spriteUnits;
			spriteUnits = nextSpriteUnits;
			nextSpriteUnits = tmp;
		}

		/// <summary>
		/// Reads bit 15 − fineX of the shifters, so fineX 3 uses mask 0x1000; 0 means transparent
		/// and leaves palette at 0. It runs before this dot's shift.
		/// </summary>
		private int GetBackgroundPixel(int x, out int palette)
		{
			palette = 0;
			if (!backgroundVisible)
			{
				return 0;
			}

			if (!noBackgroundClipping && x < 8)
			{
				return 0;
			}

			ushort bitMux = (ushort)(0x8000 >> fineX);
			int p0 = (bgPatternShiftLo & bitMux) != 0 ? 1 : 0;
			int p1 = ((bgPatternShiftHi & bitMux) != 0 ? 1 : 0) << 1;
			int pixel = p1 | p0;

			if (pixel == 0)
			{
				return 0;
			}

			int pal0 = (bgAttribShiftLo & bitMux) != 0 ? 1 : 0;
			int pal1 = ((bgAttribShiftHi & bitMux) != 0 ? 1 : 0) << 1;
			palette = pal1 | pal0;

			return pixel;
		}

		/// <summary>
		/// The first active slot with a counter of 0 and an opaque bit 7 wins, so lower slots
		/// (lower OAM indices) take priority, and a transparent pixel lets a later slot show.
		/// </summary>
		private int GetSpritePixel(int x, out int palette, out bool behindBg, out bool sprite0)
		{
			palette = 0;
			behindBg = false;
			sprite0 = false;

			if (!spritesVisible)
			{
				return 0;
			}

			if (!noSpriteClipping && x < 8)
			{
				return 0;
			}

			for (int i = 0; i < 8; i++)
			{
				if (!spriteUnits[i].Active || spriteUnits[i].XCounter != 0)
				{
					continue;
				}

				int p0 = (spriteUnits[i].PatternLo & 0x80) != 0 ? 1 : 0;
				int p1 = ((spriteUnits[i].PatternHi & 0x80) != 0 ? 1 : 0) << 1;
				int pixel = p1 | p0;

				if (pixel != 0)
				{
					palette = spriteUnits[i].Palette;
					behindBg = spriteUnits[i].BehindBackground;
					sprite0 = spriteUnits[i].Sprite0;
					return pixel;
				}
			}

			return 0;
		}

		/// <summary>
		/// Called after the pixel is drawn in the same dot, so a sprite with X 5 counts down over
		/// dots 1–5 and its first pixel appears at x 5.
		/// </summary>
		private void StepSpriteUnits()
		{
			for (int i = 0; i < 8; i++)
			{
				if (!spriteUnits[i].Active)
				{
					continue;
				}

				if (spriteUnits[i].XCounter > 0)
				{
					spriteUnits[i].XCounter--;
					continue;
				}

				spriteUnits[i].PatternLo <<= 1;
				spriteUnits[i].PatternHi <<= 1;
			}
		}

		private void RenderCurrentPixel()
		{
			if (currentScanline >= 240 || currentDot < 1 || currentDot > 256)
			{
				return;
			}

			int x = currentDot - 1;
			int line = currentScanline * 256;
			int bgPalette;
			int spPalette;
			bool spBehindBg;
			bool sprite0;

			int bgPix = GetBackgroundPixel(x, out bgPalette);
			int spPix = GetSpritePixel(x, out spPalette, out spBehindBg, out sprite0);

			// A sprite-0 hit needs both pixels opaque, both layers on and x below 255, and clipped
			// left pixels come back as 0 so they never hit; once set, the flag stays until the
			// pre-render clear.
			if (sprite0Hit == 0 &&
				bgPix != 0 &&
				spPix != 0 &&
				sprite0 &&
				backgroundVisible &&
				spritesVisible &&
				x < 255)
			{
				sprite0Hit = 1;
			}

			// When both layers are transparent the backdrop is drawn, a single opaque layer wins,
			// and when both are opaque the behind-background attribute picks the layer.
			if (bgPix == 0 && spPix == 0)
			{
				offscreenBuffer[line + x] = currentBackdropColor;
				return;
			}

			if (bgPix == 0)
			{
				// Sprite colours come from 0x3F10 + palette × 4 + pixel, so palette 2 pixel 3
				// reads 0x3F1B; background colours use 0x3F00 the same way.
				offscreenBuffer[line + x] = (short)Nes_Palette[
					ReadPPUMemory(0x3F10 + (spPalette << 2) + spPix) & 0x3F];
				return;
			}

			if (spPix == 0)
			{
				offscreenBuffer[line + x] = (short)Nes_Palette[
					ReadPPUMemory(0x3F00 + (bgPalette << 2) + bgPix) & 0x3F];
				return;
			}

			if (spBehindBg)
			{
				offscreenBuffer[line + x] = (short)Nes_Palette[
					ReadPPUMemory(0x3F00 + (bgPalette << 2) + bgPix) & 0x3F];
			}
			else
			{
				offscreenBuffer[line + x] = (short)Nes_Palette[
					ReadPPUMemory(0x3F10 + (spPalette << 2) + spPix) & 0x3F];
			}
		}

		/// <summary>
		/// The row is line − (Y + 1) and must fall inside the sprite, and attribute bit 7 flips it
		/// vertically. A 16-pixel sprite takes its table from tile bit 0 and reads rows 8–15 from
		/// the next tile: tile 0x25 row 10 reads 0x1000 + 0x240 + 16 + 2 = 0x1252. The second plane
		/// is always 8 bytes further on.
		/// </summary>
		private bool TryFetchSpritePatternRowFromEntry(
			byte spriteY,
			byte tileIndex,
			byte attributes,
			int evalLine,
			out byte tiledata1,
			out byte tiledata2,
			out bool spriteBehindBackground,
			out bool flipHorizontal)
		{
			tiledata1 = 0;
			tiledata2 = 0;
			spriteBehindBackground = false;
			flipHorizontal = false;

			int row = evalLine - (spriteY + 1);
			if (row < 0 || row >= spriteSize)
			{
				return false;
			}

			if ((attributes & 0x80) != 0)
			{
				row = spriteSize - 1 - row;
			}

			int address;
			if (spriteSize == 8)
			{
				address = spriteAddress + (tileIndex * 16) + row;
			}
			else
			{
				int baseAddress = (tileIndex & 0x01) << 12;
				int tileBase = (tileIndex & 0xFE) * 16;
				int subRow = row & 0x07;
				int bottomHalf = ((row & 0x08) != 0) ? 16 : 0;
				address = baseAddress + tileBase + bottomHalf + subRow;
			}

			tiledata1 = myEngine.myMapper.ReadChrRom((ushort)address);
			tiledata2 = myEngine.myMapper.ReadChrRom((ushort)(address + 8));
			// Attribute bit 5 puts the sprite behind the background and bit 6 flips it
			// horizontally; the caller takes palette bits 0–1.
			spriteBehindBackground = (attributes & 0x20) != 0;
			flipHorizontal = (attributes & 0x40) != 0;
			return true;
		}

		/// <summary>
		/// Swaps nibbles, then bit pairs, then single bits, which reverses the bit order: 0x01
		/// becomes 0x10, then 0x40, then 0x80.
		/// </summary>
		private static byte ReverseByte(byte b)
		{
			b = (byte)(((b & 0xF0) >> 4) | ((b & 0x0F) << 4));
			b = (byte)(((b & 0xCC) >> 2) | ((b & 0x33) << 2));
			b = (byte)(((b & 0xAA) >> 1) | ((b & 0x55) << 1));
			return b;
		}

		private void LoadBackgroundShifters()
		{
			// Only the low byte is replaced; the high byte keeps the tile still being shifted out.
			bgPatternShiftLo = (ushort)((bgPatternShiftLo & 0xFF00) | nextTileLsb);
			bgPatternShiftHi = (ushort)((bgPatternShiftHi & 0xFF00) | nextTileMsb);

			bgAttribShiftLo = (ushort)((bgAttribShiftLo & 0xFF00) | ((nextTileAttrib & 0x01) != 0 ? 0xFF : 0x00));
			bgAttribShiftHi = (ushort)((bgAttribShiftHi & 0xFF00) | ((nextTileAttrib & 0x02) != 0 ? 0xFF : 0x00));
		}

		private void ShiftBackgroundShifters()
		{
			bgPatternShiftLo = (ushort)(bgPatternShiftLo << 1);
			bgPatternShiftHi = (ushort)(bgPatternShiftHi << 1);

			bgAttribShiftLo = (ushort)(bgAttribShiftLo << 1);
			bgAttribShiftHi = (ushort)(bgAttribShiftHi << 1);
		}

		private void FetchBackgroundForDot()
		{
			// In our tick-driven runtime, dot 1 is the first dot of the 8-dot
			// fetch cycle. Map to NES dots 328,336,1,9,... accordingly.
			int phase = (currentDot - 1) & 0x07;

			// The two fetch cycles at dots 321–336 pre-load the next line's first two tiles: the
			// tile loaded at dot 328 has been shifted into the high byte by dot 336, when the
			// second tile lands in the low byte.
			switch (phase)
			{
				case 0:
				{
					// Nametable byte.
					nextTileId = ReadPPUMemory(0x2000 | (loopyV & 0x0FFF));
					return;
				}

				case 2:
				{
					// Attribute byte.
					int attrAddr = 0x23C0 |
								   (loopyV & 0x0C00) |
								   (((loopyV >> 4) & 0x38)) |
								   ((loopyV >> 2) & 0x07);

					// The address picks the attribute byte for each 4×4-tile block from coarse Y/4
					// and coarse X/4 in the current nametable, and the shift picks the quadrant;
					// coarse X 5 with coarse Y 6 reads 0x23C9 and shifts by 4.
					byte attrData = ReadPPUMemory(attrAddr);
					int shift = ((loopyV >> 4) & 0x04) | (loopyV & 0x02);
					nextTileAttrib = (byte)((attrData >> shift) & 0x03);
					return;
				}

				case 4:
				{
					// Pattern low byte.
					int fineY = (loopyV >> 12) & 0x07;
					// Each tile is 16 bytes, low plane first and high plane 8 bytes later, indexed
					// by fine Y.
					int patternBase = backgroundAddress + (nextTileId * 16);
					nextTileLsb = myEngine.myMapper.ReadChrRom((ushort)(patternBase + fineY));
					return;
				}

				case 6:
				{
					// Pattern high byte.
					int fineY = (loopyV >> 12) & 0x07;
					int patternBase = backgroundAddress + (nextTileId * 16);
					nextTileMsb = myEngine.myMapper.ReadChrRom((ushort)(patternBase + fineY + 8));
					return;
				}

				case 7:
				{
					// Reload shifters and advance horizontal position.
					LoadBackgroundShifters();
					IncrementLoopyX(ref loopyV);
					return;
				}
			}
		}

		private int GetDotsThisScanline()
		{
			// On odd frames with rendering on, the pre-render line ends after dot 339, one dot
			// short.
			if (currentScanline == 261 && oddFrame && (backgroundVisible || spritesVisible))
			{
				return 340;
			}

			return 341;
		}

		/// <summary>
		/// Public stepping entry point; runs one StepPpuDot for each dot requested.
		/// </summary>
		public void StepPpuDots(int dots)
		{
			for (int i = 0; i < dots; i++)
			{
				StepPpuDot();
			}
		}

		private void StepPpuDot()
		{
			bool renderEnabled = (backgroundVisible || spritesVisible);
			bool visibleScanline = (currentScanline < 240);
			bool preRenderLine = (currentScanline == 261);

			if (visibleScanline && currentDot == 0)
			{
				// The backdrop is read once per line, so a palette write partway through the line
				// shows from the next line.
				currentBackdropColor = GetBackdropColor();
			}

			if (visibleScanline && currentDot >= 1 && currentDot <= 256)
			{
				// Drawing happens before the shift and fetch below, so each dot shows the shifter
				// state left by the previous dot.
				RenderCurrentPixel();
			}

			if (currentScanline == 240 && currentDot == 0)
			{
				myVideo.BlitScreen();
				myEngine.CheckForEvents();
			}

			// VBlank set.
			if (currentScanline == 241 && currentDot == 1)
			{
				vblankFlag = 0x80;
				UpdateNmiLine();
			}

			// VBlank clear and sprite flags clear.
			if (preRenderLine && currentDot == 1)
			{
				vblankFlag = 0;
				sprite0Hit = 0;
				spriteOverflowFlag = 0;
				UpdateNmiLine();
			}

			// With both layers off, none of the fetch, evaluation or scroll updates run, and
			// loopyV keeps whatever the CPU wrote.
			if (renderEnabled)
			{
				// Visible and prerender line background pipeline.
				if ((visibleScanline || preRenderLine) &&
					((currentDot >= 1 && currentDot <= 256) ||
					 (currentDot >= 321 && currentDot <= 336)))
				{
					ShiftBackgroundShifters();
					FetchBackgroundForDot();
				}

				// Sprite shifters active each visible dot.
				if (visibleScanline && currentDot >= 1 && currentDot <= 256)
				{
					StepSpriteUnits();
				}

				// Sprite evaluation pipeline.
				if ((visibleScanline || preRenderLine) && currentDot == 1)
				{
					BeginSpriteEvaluationPhase(visibleScanline);
				}

				if ((visibleScanline || preRenderLine) && currentDot >= 1 && currentDot <= 64)
				{
					StepSecondaryOamClear();
				}

				if (visibleScanline && currentDot >= 65 && currentDot <= 256)
				{
					StepSpriteEvaluationDot();
				}

				if ((visibleScanline || preRenderLine) && currentDot == 257)
				{
					BeginSpriteFetchForNextScanline();
				}

				if ((visibleScanline || preRenderLine) && currentDot >= 257 && currentDot <= 320)
				{
					int relative = currentDot - 257;
					int slot = relative >> 3;
					// Fires at the last of each slot's eight dots: dot 264 for slot 0 through dot
					// 320 for slot 7.
					if ((relative & 0x07) == 7)
					{
						FetchSpriteUnitForSlot(slot);
					}
				}

				// Scroll increments.
				if ((visibleScanline || preRenderLine) && currentDot == 256)
				{
					IncrementLoopyY();
				}

				if ((visibleScanline || preRenderLine) && currentDot == 257)
				{
					CopyHorizontalBitsFromT();
				}

				if ((visibleScanline || preRenderLine) && currentDot >= 337 && currentDot <= 340)
				{
					// Dummy nametable reads; nextTileId is refilled at phase 0 before it is used.
					nextTileId = ReadPPUMemory(0x2000 | (loopyV & 0x0FFF));
				}

				if (preRenderLine && currentDot >= 280 && currentDot <= 304)
				{
					CopyVerticalBitsFromT();
				}
			}

			currentDot++;
			if (currentDot >= GetDotsThisScanline())
			{
				currentDot = 0;
				currentScanline++;
				SwapSpriteUnits();
				myEngine.OnPpuScanlineAdvanced();

				if (currentScanline >= 262)
				{
					currentScanline = 0;
					oddFrame = !oddFrame;
					frameCounter++;
				}
			}
		}

		private int MirrorNametableAddress(int address)
		{
			// Folds 0x2000–0x3EFF into 0x2000–0x2FFF (0x3123 becomes 0x2123), then maps table 0–3
			// to an offset in nameTables. Vertical mirroring sends tables 0 and 2 to 0x000 and
			// tables 1 and 3 to 0x400, so 0x2C10 maps to 0x410; horizontal mirroring pairs tables
			// 0,1 and 2,3, one-screen picks by mirroringBase, and any other mode uses all four
			// tables.
			address = 0x2000 + ((address - 0x2000) & 0x0FFF);

			int offset = address - 0x2000;
			int table = offset >> 10;
			int tableOffset = offset & 0x03FF;

			if (myEngine.myCartridge.mirroring == MIRRORING.VERTICAL)
			{
				switch (table)
				{
					case 0:
					case 2:
						return tableOffset;
					case 1:
					case 3:
						return 0x0400 + tableOffset;
				}
			}

			if (myEngine.myCartridge.mirroring == MIRRORING.ONE_SCREEN)
			{
				if (myEngine.myCartridge.mirroringBase == 0x2400) // Upper bank
				{
					return 0x0400 + tableOffset;
				}
				return tableOffset; // Lower bank
			}

			if (myEngine.myCartridge.mirroring == MIRRORING.HORIZONTAL)
			{
				switch (table)
				{
					case 0:
					case 1:
						return tableOffset;
					case 2:
					case 3:
						return 0x0400 + tableOffset;
				}
			}

			return offset;
		}

		private int MirrorPaletteAddress(int address)
		{
			// Folds the address into 32 bytes and aliases 0x3F10, 14, 18 and 1C to the background
			// entries, so 0x3F30 becomes 0x3F10 and then 0x3F00.
			address = 0x3F00 + ((address - 0x3F00) & 0x1F);

			switch (address)
			{
				case 0x3F10:
					return 0x3F00;
				case 0x3F14:
					return 0x3F04;
				case 0x3F18:
					return 0x3F08;
				case 0x3F1C:
					return 0x3F0C;
			}

			return address;
		}

		private byte ReadPPUMemory(int address)
		{
			// Addresses wrap at 14 bits; below 0x2000 they go to the mapper, up to 0x3EFF to the
			// nametables, and the rest to palette RAM.
			address &= 0x3FFF;
			if (address < 0x2000)
			{
				return myEngine.myMapper.ReadChrRom((ushort)address);
			}
			if (address < 0x3F00)
			{
				return nameTables[MirrorNametableAddress(address)];
			}
			return ReadPaletteRam(address);
		}

		private void WritePPUMemory(int address, byte data)
		{
			address &= 0x3FFF;
			if (address < 0x2000)
			{
				myEngine.myMapper.WriteChrRom((ushort)address, data);
				return;
			}
			if (address < 0x3F00)
			{
				nameTables[MirrorNametableAddress(address)] = data;
				return;
			}
			WritePaletteRam(address, data);
		}

		private byte ReadPaletteRam(int address)
		{
			// Palette bytes live in nameTables at 0x1F00–0x1F1F, beyond the 0x000–0xFFF range that
			// nametable mirroring uses, so the two never overlap.
			int mapped = MirrorPaletteAddress(address) - 0x2000;
			byte value = (byte)(nameTables[mapped] & 0x3F);
			if (monochromeDisplay)
			{
				value &= 0x30;
			}

			return value;
		}

		private void WritePaletteRam(int address, byte data)
		{
			int mapped = MirrorPaletteAddress(address) - 0x2000;
			// Entries are stored masked to six bits.
			nameTables[mapped] = (byte)(data & 0x3F);
		}

		private void IncrementLoopyX(ref ushort v)
		{
			// Coarse X 31 wraps to 0 and flips bit 10, moving into the horizontally adjacent
			// nametable.
			if ((v & 0x001F) == 31)
			{
				v &= 0xFFE0;
				v ^= 0x0400;
				return;
			}

			v++;
		}

		/// <summary>
		/// Fine Y counts up to 7, then resets and steps coarse Y: coarse Y 29 wraps to 0 and flips
		/// bit 11, while 31 wraps without flipping, so 0x73A0 (fine 7, coarse 29) becomes 0x0800.
		/// </summary>
		private void IncrementLoopyY()
		{
			// Loopy V increment.
			if ((loopyV & 0x7000) != 0x7000)
			{
				loopyV += 0x1000;
				return;
			}

			loopyV &= 0x8FFF;

			int coarseY = (loopyV & 0x03E0) >> 5;
			if (coarseY == 29)
			{
				coarseY = 0;
				loopyV ^= 0x0800;
			}
			else if (coarseY == 31)
			{
				coarseY = 0;
			}
			else
			{
				coarseY++;
			}

			loopyV = (ushort)((loopyV & 0xFC1F) | (coarseY << 5));
		}

		private void CopyHorizontalBitsFromT()
		{
			// Copies coarse X and bit 10 from t.
			loopyV = (ushort)((loopyV & 0xFBE0) | (loopyT & 0x041F));
		}

		private void CopyVerticalBitsFromT()
		{
			// Copies fine Y, coarse Y and bit 11 from t.
			loopyV = (ushort)((loopyV & 0x841F) | (loopyT & 0x7BE0));
		}

		private short GetBackdropColor()
		{
			// Palette memory location 0x3F00.
			if (nameTables[0x1F00] > 0x3F)
			{
				return 0;
			}

			return (short)Nes_Palette[ReadPPUMemory(0x3F00) & 0x3F];
		}

		/// <summary>
		/// Dumps the contents of VRAM to the console
		/// </summary>
		public void DumpVRAM()
		{
			System.Console.WriteLine("\n---Video RAM---");
			for (int i = 0; i < 0x2000; i++)
			{
				if (i % 32 == 0)
				{
					System.Console.Write("\n{0:x}: ", i + 0x2000);
				}

				System.Console.Write("{0:x} ", nameTables[i]);
			}

			for (int i = 0; i < 0x100; i++)
			{
				if (i % 16 == 0)
				{
					System.Console.Write("\n{0:x}: ", i);
				}

				System.Console.Write("{0:x} ", spriteRam[i]);
			}

			System.Console.WriteLine("");
			System.Console.WriteLine("Toggle: {0}", loopyW);
		}

		/// <summary>
		/// Resets control, scroll, flags, pipeline and evaluation state and refills secondary OAM
		/// with 0xFF, while nameTables, OAM, the frame buffer and the Control_Register_2_Write
		/// flags are left as they are; setting ppuMaster back to 0xFF re-arms its one-time latch.
		/// </summary>
		public void RestartPPU()
		{
			executeNMIonVBlank = false;
			ppuMaster = 0xFF;
			spriteSize = 8;
			backgroundAddress = 0x0000;
			spriteAddress = 0x0000;
			ppuAddressIncrement = 1;
			currentScanline = 0;
			currentDot = 0;

			vblankFlag = 0;
			spriteOverflowFlag = 0;
			loopyV = 0;
			loopyT = 0;
			fineX = 0;
			loopyW = false;
			oddFrame = false;
			nmiLine = false;
			ppuOpenBus = 0;
			vramReadBuffer = 0;
			spriteRamAddress = 0;
			sprite0Hit = 0;
			frameCounter = 0;

			bgPatternShiftLo = 0;
			bgPatternShiftHi = 0;
			bgAttribShiftLo = 0;
			bgAttribShiftHi = 0;
			nextTileId = 0;
			nextTileAttrib = 0;
			nextTileLsb = 0;
			nextTileMsb = 0;
			currentBackdropColor = 0;

			ClearSpriteUnits(spriteUnits);
			ClearSpriteUnits(nextSpriteUnits);
			for (int i = 0; i < 32; i++)
			{
				secondaryOam[i] = 0xFF;
			}
			for (int i = 0; i < 8; i++)
			{
				secondaryOamPrimaryIndex[i] = -1;
			}

			spriteEvalLine = 0;
			spriteEvalN = 0;
			spriteEvalM = 0;
			secondaryOamIndex = 0;
			spriteEvalTemp = 0;
			spriteEvalCopying = false;
			spriteEvalFull = false;
			spriteEvalDone = false;
		}

		/// <summary>
		/// 64 colours indexed by the six-bit palette value; each entry is cast to short when
		/// written to offscreenBuffer.
		/// </summary>
		public ushort[] Nes_Palette = new ushort[0x40]
		{
			33808, 23, 12311, 32788, 47117, 45059, 45056, 37152, 31040, 480, 577, 484, 364, 0, 32, 32,
			52825, 735, 16895, 45465, 63893, 63915, 63907, 53824, 49920, 15296, 7202, 1196, 1080, 4226, 2113, 2113,
			65535, 1215, 27711, 54143, 64441, 64371, 64459, 64651, 64774, 42464, 22221, 20149, 1759, 25388, 2145, 2145,
			65535, 34303, 48607, 54751, 65021, 65017, 65078, 65141, 65236, 53011, 44918, 44989, 46975, 57083, 4226, 4226
		};

		/// <summary>
		/// 61440 = 256 × 240 entries, stored row by row at scanline × 256 + x.
		/// </summary>
		public short[] offscreenBuffer;
		public Video myVideo;

		public NesPPU(NesEngine theEngine)
		{
			myEngine = theEngine;
			// 8 KB holds the four nametables plus palette RAM at 0x1F00.
			nameTables = new byte[8192];
			spriteRam = new byte[256];
			offscreenBuffer = new short[61440];
			myVideo = new Video(this);

			RestartPPU();
		}
	}
}
