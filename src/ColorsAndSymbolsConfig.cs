using System;
using System.Collections.Generic;
using UnityEngine;

// The colour and symbol indices a level may generate.
[Serializable]
public class ColorsAndSymbolsConfig
{
    [SerializeField]
    private List<int> m_allowedColors = new List<int>();
    [SerializeField]
    private List<int> m_allowedSymbols = new List<int>();

    public List<int> AllowedColors { get { return m_allowedColors; } }
    public List<int> AllowedSymbols { get { return m_allowedSymbols; } }
}
