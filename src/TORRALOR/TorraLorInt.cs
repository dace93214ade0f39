/*
 * Keeps an int in a long field passed through getXorValue and, with an S_INT handle, in native
 * storage through getnvl and setnvl; reads prefer the native copy.
 */
#define USE_SECURE_VAR

using UnityEngine;
using System;
using TORRALOR;

namespace TORRALOR
{
    public class TorraLorInt : TorraLorBase {

        //
        // data
        //
        private long m_value;


        //
        // creator
        //
        public TorraLorInt( int v = 0, bool useNmss = true ) {
            if( useNmss ) {
                createHandle(NM_SECUREVAR_TYPE.S_INT);
            }
            // Zero is not assigned, so the field and the handle are left untouched.
            if( v != 0 ) {
                value = v;
            }
        }

        ~TorraLorInt() {
            releaseHandle();
        }



        //
        // Accessors
        //

        public int value {
            get {
                // The setter widens the value to long; here it is cast back to int after the same
                // getXorValue call.
                int value = (int)CTorraLorWrapper.getXorValue(m_value);
                if( m_handle != 0 ) {
                    try {
                        value = (int)CTorraLorWrapper.getnvl(m_handle);
                    }
                    catch(Exception e) {
                        exception(e);
                    }
                }
                return value;
            }
            set {
                m_value = CTorraLorWrapper.getXorValue(value);
                if( m_handle != 0 ) {
                    try {
                        CTorraLorWrapper.setnvl(m_handle, value);
                    }
                    catch(Exception e) {
                        // The field is set before the native write, so a failed write still leaves
                        // the new value for the getter's fallback.
                        exception (e);
                    }
                }
            }
        }
    }
}
