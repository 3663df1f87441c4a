/*
 * Emits TriCore instruction words that store a register to memory and that compute an address into
 * an address register. CodeStore first folds a scaled index, or an offset too large for the
 * store's immediate field, into a temporary pointer register. It then encodes one store whose form
 * depends on the type size and on whether the source is an address or a data register. When
 * bVersionGreaterEqualV351100 is set, CodeStoreMisaligned builds the full address with
 * CodeLoadAddress and writes the value one byte at a time through CodeStoreMisaligned32, which
 * calls CodeStore for each byte.
 */
namespace PELTELOR.ElreVia.CodeTriCore
{
	using _3S.ElreVia;
	using _3S.ElreVia.Utilities;

	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	// using _3S.ElreVia.Core.Compiler; (not in the host stand-in; nothing of it is used)
	using _3S.ElreVia.Core.LanguageModel;
	// using _3S.ElreVia.Core.TargetSystem; (not in the host stand-in; nothing of it is used)
	// using _3S.ElreVia.Core.Resources; (not in the host stand-in; nothing of it is used)
	// using _3S.ElreVia.Core.OnlineSystem; (not in the host stand-in; nothing of it is used)


	#region [Region CodeTriCore] Code Generator TriCore

	public partial class TriCore : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndMisalignedAccess
	{
		#region [Region_CodeTriCore_Store] Code store

		/// <summary>
		/// bAdd records that RegComp was allocated, so it is freed through ARegBase once the store
		/// is emitted. Callers that recurse pass a null index and scale -1, so only the offset path
		/// can apply.
		/// </summary>
		public void CodeStore(TypeClass tc, IRegister ARegBase, IRegister DRegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			Assert( IsAddressRegister(ARegBase), "base must be an address register (CodeStore)" );
			if ( nScale > 1 )
				Assert( DRegIndex != null, "index register is missed by this addressing mode (CodeStore)" );
			int nSize = Adapter.GetTypeSize(tc);
			bool isSigned = Adapter.IsSigned(tc);
			uint dwInstruction;

			bool bAdd = false;
			bool bIntegratedOffset = false;
			// A 4-byte address-register source uses the offset range that FitsInImmediateTyped
			// gives for size 2, per the ST.A note. Every other source is checked against its own
			// type size.
			if ( nSize == 4 && IsAddressRegister( RegSrc ) )
				bIntegratedOffset = FitsInImmediateTyped( nOffset, 2 );  // Valid offset range for ST.A 
			else
				bIntegratedOffset = FitsInImmediateTyped( nOffset, nSize );

			// If only an index is given and the offset fits, the offset is kept and encoded into
			// the store after the index is folded in.
			if ( DRegIndex != null || ! bIntegratedOffset )
			{
				IRegister RegComp = AllocateRegister(TypeClass.POINTER);

				// Compute complete address
				if ( DRegIndex != null )
				{
					Assert( IsDataRegister(DRegIndex), "index must be a data register (CodeStore)" );

					// ADDSC.A <Complete Address> Address, Data, Scale
					dwInstruction = 0;
					Set_op1( ref dwInstruction, 1 );
					Set_op2( ref dwInstruction, 96 );  // 96 = 0x60
					SetOperandsInInstruction( DRegIndex, ARegBase, RegComp, ref dwInstruction );
					// The scale is encoded as its base-2 exponent: 2 becomes 1, 4 becomes 2 and 8
					// becomes 3. A scale of 1 or less, including the -1 from internal calls,
					// leaves the index unscaled.
					uint dwScale = 0; // Default 0 = not scaled
					if ( nScale > 1 )
						switch ( nScale )
					{
						case 2: dwScale = 1; break;
						case 4: dwScale = 2; break;
						case 8: dwScale = 3; break;
						default: Assert(false, "scale is not supported (CodeStore)"); break;
					}
					BitHelper.SetBits( ref dwInstruction, 16, 2, dwScale );
					AppendInstruction( dwInstruction );

					// Later steps and the store now address through RegComp, which holds base plus
					// the scaled index.
					ARegBase = RegComp;
				}

				// When an index was folded in, ARegBase is already RegComp, so the offset is added
				// to it in place. The two branches differ only in the type class of the register
				// that holds the constant.
				if ( ! bIntegratedOffset )
				{
					// ADD.A <Complete Address> Address, Value16
					if (bVersionGreaterEqualV3211)
					{
						IRegister RegOffsetReg = AllocateRegister(TypeClass.DINT);
						CodeLoadConstant( (uint)nOffset, RegOffsetReg, false, -1 );
						CodeOperator(Operator.Add, TypeClass.DINT, ARegBase, RegOffsetReg, ref RegComp);
						FreeRegister(RegOffsetReg);
					}
					else
					{ 
						IRegister RegOffset = this.AllocateRegister(TypeClass.POINTER);
						this.CodeLoadConstant((uint)nOffset, RegOffset, false, -1);
						this.CodeOperator(Operator.Add, TypeClass.DINT, ARegBase, RegOffset, ref RegComp);
						this.FreeRegister(RegOffset);
					}

					// The offset now lives in RegComp, so the store is encoded with no offset
					// field.
					nOffset = 0;
					ARegBase = RegComp;
				}

				bAdd = true;
			}

			#region OP2 = 1 (BO-Addressing Mode)
			dwInstruction = 0;
			switch ( nSize )
			{
				case 1: 
				case 2:
					#region ST.B, ST.H
					// A non-data source only raises a user error. Encoding still continues with
					// that register.
					if ( ! IsDataRegister(RegSrc) )
						Adapter.AddError( UserErrorMessages.LoadString("NoPointersAllowedInStoreBW") );

					Set_op1( ref dwInstruction, 137 );
					if ( nSize == 1 )
						Set_op2_wo10( ref dwInstruction, 32 );
					else
						Set_op2_wo10( ref dwInstruction, 34 );  // V3.2
					if ( nOffset != 0 )
						Set_offset10( ref dwInstruction, nOffset );  // WO = signed 10 bit
					Set_rb( ref dwInstruction, ARegBase );
					Set_ra( ref dwInstruction, RegSrc );
					AppendInstruction( dwInstruction );
					#endregion
					break;
				#endregion

				#region OP2 = 0 (ABS-Addressing Mode)
				case 4:
					#region ST.[W|A]
					// bOffsetSet marks the ST.A form, which takes a 10-bit offset. ST.W takes a
					// 16-bit offset, and Set_offset16 returns false when the value does not fit,
					// which reports Offset16TooSmall.
					bool bOffsetSet = false;
					if ( IsAddressRegister(RegSrc) ) // ST.A store address
					{
						Set_op1( ref dwInstruction, 137 ); // Opcode
						// V3.2: use ST.A in LO format (10 bit signed offset) 
						Set_op2_wo10( ref dwInstruction, 38 ); // OP2 = WO (Offset 10 signed), WORD
						bOffsetSet = true;
					}
					else // ST.W store word
						Set_op1( ref dwInstruction, 89 ); // Op1
						
					if ( nOffset != 0 )
					{
						if ( bOffsetSet )
							Set_offset10( ref dwInstruction, nOffset );  // WO = signed 10 bit
						else if ( ! Set_offset16( ref dwInstruction, nOffset ) )
							Adapter.AddError( UserErrorMessages.LoadString("Offset16TooSmall") );
					}
					Set_rb( ref dwInstruction, ARegBase );
					Set_ra( ref dwInstruction, RegSrc );
					AppendInstruction( dwInstruction );
					#endregion
					break;
					#endregion

				#region Store 8 Byte (ST.LL,ST.D)
				case 8:
					// Produce two commands if 10 bit offset is not enough anymore
					if (!FitsInImmediate(nOffset, 10, true))
					{
					   CodeStore(TypeClass.DWORD, ARegBase, null, nOffset, RegSrc, -1);
					   CodeStore(TypeClass.DWORD, ARegBase, null, nOffset + 4, RegSrc.PartnerReg, -1);
					   // This path returns early and skips the common free at the end, so the
					   // temporary is released here.
					   if (bAdd)
						   FreeRegister(ARegBase);
					   return;
					}

					#region ST.D, ST.DA
					if ( IsAddressRegister(RegSrc) )
						Set_op2_wo10( ref dwInstruction, 39 );  // ST.DA
					else
						Set_op2_wo10( ref dwInstruction, 37 );  // ST.D
					Set_op1( ref dwInstruction, 137 );  // Opcode
					if ( nOffset != 0 )
						Set_offset10( ref dwInstruction, nOffset );  // WO = signed 10 bit
					Set_rb( ref dwInstruction, ARegBase );
					Set_ra( ref dwInstruction, RegSrc );
					AppendInstruction( dwInstruction );
					#endregion
					break;
					#endregion

				default:
					Assert(false, "type size is unknown (CodeStore)");
					break;
			}

			if ( bAdd )
				FreeRegister( ARegBase );
		}

		/// <summary>
		/// Without the version flag, the call is a plain aligned store. Otherwise the address is
		/// computed once, so the byte stores need only offsets 0 to 7.
		/// </summary>
		public void CodeStoreMisaligned( TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
		   if (!bVersionGreaterEqualV351100)
			  CodeStore(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
		   else
		   {
				IRegister RegComp = AllocateRegister(TypeClass.POINTER);
				CodeLoadAddress(RegBase, RegIndex, nOffset, RegComp, nScale);

				// Values of the L type are written as two 32-bit halves, RegSrc at 0 and its
				// PartnerReg at 4.
				if (Adapter.IsLType(tc))
				{
					CodeStoreMisaligned32(TypeClass.DWORD, RegComp, 0, RegSrc);
					CodeStoreMisaligned32(TypeClass.DWORD, RegComp, 4, RegSrc.PartnerReg);
				}else
				{
					CodeStoreMisaligned32(tc, RegComp, 0, RegSrc);
				}

				FreeRegister( RegComp );
		   }
		}

		/// <summary>
		/// Bytes are written least significant first. For a 4-byte value 0x11223344, the bytes
		/// 0x44, 0x33, 0x22 and 0x11 go to nOffset through nOffset+3, with RegAlign shifted right
		/// by 8 before each later byte.
		/// </summary>
		private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc)
		{
			// Expected a pointer register
			Assert(RegBase != RegSrc, "Invalid misaligned store");
			Assert(RegSrc.Type == RegisterType.Data, "Invalid register type");
			Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

			int size = Adapter.GetTypeSize(tc);
			Assert(size > 0 && size <= 4, "Invalid misaligned load");
			// Shifting works on this copy, so RegSrc keeps its value for the caller.
			IRegister RegAlign = AllocateRegister(TypeClass.DWORD);

			// PartnerReg is detached so that CodeMove is given RegSrc alone. It is then restored,
			// so the caller's register pair is unchanged.
			IRegister RegPartner = RegSrc.PartnerReg;
			RegSrc.PartnerReg = null;
			CodeMove(RegSrc, RegAlign);
			RegSrc.PartnerReg = RegPartner;
			CodeStore( TypeClass.BYTE, RegBase, null, nOffset, RegAlign, -1 );

			for( int i = 1; i < size; i ++ )
			{
				nOffset++;
				if( ! CodeOperatorConst( Operator.Shr, TypeClass.DWORD, RegAlign, 8, ref RegAlign, false ) )
					Assert( false, "Invalid operator" );

				CodeStore( TypeClass.BYTE, RegBase, null, nOffset, RegAlign, -1 );
			}

			FreeRegister( RegAlign );
		}
		#endregion

		#region [Region_CodeTriCore_Addr_Comp] Code load address

		/// <summary>
		/// Computes ARegDest = ARegBase + DRegIndex * nScale + nOffset. Each term is emitted only
		/// when it is present, and the scale encoding matches CodeStore's.
		/// </summary>
		public void CodeLoadAddress(IRegister ARegBase, IRegister DRegIndex, int nOffset, IRegister ARegDest, int nScale)
		{
			Assert( IsAddressRegister(ARegBase), "base must be an address register (CodeLoadAddress)" );
			Assert( IsAddressRegister(ARegDest), "destination must be an address register (CodeLoadAddress)" );
			if ( nScale > 1 )
				Assert( DRegIndex != null, "index register is missed by this addressing mode (CodeLoadAddress)" );
			uint dwInstruction = 0;

			// optimize ADD.A if possible: ADD.A AReg, BReg --> MOV.AA CReg, BReg
			if ( DRegIndex == null && nOffset == 0 )
			{
				if ( ARegBase != ARegDest ) // no instruction is needed if registers are the same
				{
					Set_op1( ref dwInstruction, 1 );
					Set_rb( ref dwInstruction, ARegBase );
					Set_rc( ref dwInstruction, ARegDest );
					AppendInstruction(dwInstruction);
				}

				return;
			}

			if ( DRegIndex != null )
			{
				Assert( IsDataRegister(DRegIndex), "index must be a data register (CodeLoad)" );

				//ADDSC.A <Case SRC2+> Base, Index, Scale
				dwInstruction = 0;
				Set_op1( ref dwInstruction, 1 );
				Set_op2( ref dwInstruction, 96 );  // 96 = 0x60
				SetOperandsInInstruction( DRegIndex, ARegBase, ARegDest, ref dwInstruction );
				uint dwScale = 0; // Default 0 = not scaled
				if ( nScale > 1 )
					switch ( nScale )
				{
					case 2: dwScale = 1; break;
					case 4: dwScale = 2; break;
					case 8: dwScale = 3; break;
					default: Assert(false, "scale is not supported (CodeLoad)"); break;
				}
				BitHelper.SetBits( ref dwInstruction, 16, 2, dwScale );
				AppendInstruction( dwInstruction );

				// The offset below is then added to the destination, which already holds base plus
				// the scaled index.
				ARegBase = ARegDest;
			}

			if ( nOffset != 0 )
			{
				// ADD.A <Case Short Immediate> Areg, constant 16
				IRegister DReg = AllocateRegister(TypeClass.DINT);
				// The whole union is cleared before m_int0 is written, so no bits from an earlier
				// use remain outside that field.
				ms_Int64Union.m_ulong = 0;
				ms_Int64Union.m_int0 = nOffset;
				CodeLoadConstant( ms_Int64Union.m_long, TypeClass.DINT, DReg );
				CodeOperator( Operator.Add, TypeClass.DINT, ARegBase, DReg, ref ARegDest );
				FreeRegister( DReg );
			}
		}
		#endregion
	}

	#endregion
}
